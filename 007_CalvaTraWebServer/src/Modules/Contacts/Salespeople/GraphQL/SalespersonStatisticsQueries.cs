/*
 * Adds two authorized GraphQL query fields that total a salesperson's invoices or work orders by
 * calendar month over a rolling twelve-month window. Each one builds a grouping query on a new
 * company context from the injected factory. It runs the query asynchronously, then sorts the
 * month rows by their year-month key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.WebServer.Lib.GraphQL.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL
{
    [ExtendObjectType("Query")]
    public class SalespersonStatisticsQueries
    {
        [AuthorizeAttribute(Policy = "SalespeopleRead")]
        public async Task<List<StatisticValue>> SalespersonSalesByMonth([Service] ICompanyDbContextFactory factory, string salespersonId)
        {
            // Going back 11 months and snapping to day one gives twelve calendar months, counting
            // the current one. For example, if today is in March, the window starts on the first
            // of April of the previous year.
            var monthsBack = 11;
            var today = DateTime.Now;
            var date = today.AddMonths(-Math.Abs(monthsBack));
            var start = new DateTime(date.Year, date.Month, 1);

            // Each group becomes one row keyed as year-month, with the month padded to two digits
            // (7 becomes 07), and TotalInvoice summed and converted to a long. A month with no
            // records gets no row.
            var query = factory.CreateDbContext().Invoice.Where(i => i.SalespersonId == salespersonId).Where(i => i.Date.HasValue && i.Date.Value >= start.Date)
            .OrderBy(w => w.Date)
            .GroupBy(w => new { w.Date.Value.Month, w.Date.Value.Year })
            .Select(g => new StatisticValue { Id = string.Format("{0}-{1}", g.Key.Year, (g.Key.Month.ToString()).PadLeft(2, '0')), Value = Convert.ToInt64(g.Sum(s => s.TotalInvoice)) });
            var result = await query.ToListAsync();
            // Zero-padded keys make string order match calendar order. Sorting here fixes the
            // order in which the grouped rows come back.
            result.Sort((StatisticValue a, StatisticValue b) => String.Compare(a.Id, b.Id));
            return result;
        }

        [AuthorizeAttribute(Policy = "SalespeopleRead")]
        public async Task<List<StatisticValue>> SalespersonOrdersByMonth([Service] ICompanyDbContextFactory factory, string salespersonId)
        {
            var monthsBack = 11;
            var today = DateTime.Now;
            var date = today.AddMonths(-Math.Abs(monthsBack));
            var start = new DateTime(date.Year, date.Month, 1);

            // This uses the same window, grouping and key as the invoice query, but over work
            // orders, and it still sums their TotalInvoice field.
            var query = factory.CreateDbContext().WorkOrder.Where(w => w.SalespersonId == salespersonId).Where(w => w.Date.HasValue && w.Date.Value >= start.Date)
            .OrderBy(w => w.Date)
            .GroupBy(w => new { w.Date.Value.Month, w.Date.Value.Year })
            .Select(g => new StatisticValue { Id = string.Format("{0}-{1}", g.Key.Year, (g.Key.Month.ToString()).PadLeft(2, '0')), Value = Convert.ToInt64(g.Sum(s => s.TotalInvoice)) });
            var result = await query.ToListAsync();
            result.Sort((StatisticValue a, StatisticValue b) => String.Compare(a.Id, b.Id));
            return result;
        }
    }
}
