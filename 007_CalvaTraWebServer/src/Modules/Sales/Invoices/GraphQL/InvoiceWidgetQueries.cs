/*
 * Provides GraphQL query fields for invoice dashboard widgets: top customers over a trailing
 * period, invoice totals per period, and one day's sales statistics. CustomersTop turns its period
 * enum into a date window ending today and hands the query to the repository.
 * InvoicesTotalByPeriod passes straight through to the repository. InvoicesDailyStatistics queries
 * the company database directly, grouping invoice lines by item and by GL account. Every field
 * requires the InvoicesRead policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Sales.Invoices.Repositories;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.WebServer.Modules.Sales.Invoices.GraphQL.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using DailySalesStatistics = CalvaTra.WebServer.Modules.Sales.Invoices.GraphQL.Models.DailySalesStatistics;

namespace CalvaTra.WebServer.Modules.Sales.Invoices.GraphQL
{
    [ExtendObjectType("Query")]
    public class InvoiceWidgetQueries
    {
        public enum CustomersTopPeriod
        {
            Month,
            Quarter,
            Year,
            TwoYears
        }

        public enum CustomersTopSort
        {
            Total,
            Count
        }

        [Authorize(Policy = "InvoicesRead")]
        public async Task<IEnumerable<CustomerTop>> CustomersTop(
            [Service] InvoicesRepository repo,
            CustomersTopPeriod period = CustomersTopPeriod.Year, CustomersTopSort sort = CustomersTopSort.Total, int qty = 10)
        {
            // The window ends at today's midnight (local clock) and starts by stepping back from
            // it; with AddMonths, 31 May minus three months becomes the last day of February.
            var now = DateTime.Now;
            var endDate = now.Date;
            DateTime beginDate;

            switch (period)
            {
                case CustomersTopPeriod.TwoYears:
                    beginDate = endDate.AddYears(-2);
                    break;
                case CustomersTopPeriod.Year:
                    beginDate = endDate.AddYears(-1);
                    break;
                case CustomersTopPeriod.Quarter:
                    beginDate = endDate.AddMonths(-3);
                    break;
                case CustomersTopPeriod.Month:
                    beginDate = endDate.AddMonths(-1);
                    break;
                default:
                    // Reached only when a value outside the defined members is cast to the enum.
                    throw new ArgumentOutOfRangeException(nameof(period), period, null);
            }

            // Any sort other than Total, which here means Count, maps to the repository's Qty
            // ordering.
            var result = await repo.GetTopCustomersAsync(beginDate, endDate, qty,
                sort == CustomersTopSort.Total
                    ? InvoicesRepository.TopCustomersSort.Amount
                    : InvoicesRepository.TopCustomersSort.Qty);

            // The projection is lazy, so the repository rows are mapped only when the caller
            // enumerates the result.
            return result.Select(c => new CustomerTop(c.CustomerId, c.CustomerName, c.InvoicesTotal,
                c.InvoiceTransactions));
        }


        public record CustomerTop(string Id, string Name, decimal TotalSales, int QtyTransactions);


        [Authorize(Policy = "InvoicesRead")]
        public Task<IEnumerable<CalvaTra.Core.Modules.Sales.Invoices.Repositories.Models.InvoiceTotalsByPeriod>> InvoicesTotalByPeriod(
            [Service] InvoicesRepository repo,
            InvoicesRepository.InvoiceTotalsPeriod period = InvoicesRepository.InvoiceTotalsPeriod.Month,
            int qty = 12)
        {
            // Unlike CustomersTop, this passes the current time including its time of day, not a
            // truncated date.
            return repo.GetInvoiceTotalsByPeriod(DateTime.Now, period, qty);
        }

        [Authorize(Policy = "InvoicesRead")]
        public async Task<DailySalesStatistics> InvoicesDailyStatistics(
            [Service] ICompanyDbContextFactory factory, DateTime date)
        {
            var db = factory.CreateDbContext();

            // Invoice dates are compared with the argument exactly, so a time part in the argument
            // can match nothing. Lines are summed per item id and description pair.
            var detailsQ = await db.Invoice.Where(i => i.Date == date)
                .Include(i => i.Details).ThenInclude(d => d.Item)
                .SelectMany(d => d.Details)
                .GroupBy(d => new { d.ItemId, d.Item.Description })
                .Select(d => new QuantityAndAmount(d.Key.ItemId, d.Key.Description, d.Sum(e => e.SellQuantity),
                    d.Sum(e => e.Amount))
                ).ToListAsync();

            // Deferred filter that drops groups with a non-positive quantity or amount, or a blank
            // item description.
            var details = detailsQ.Where(d => d.Quantity > 0 && d.Amount > 0 && d.Name != "");
            
            // Here Name holds the GL account id as text, and Description stays empty until it is
            // filled in below.
            var glAccounts = await db.Invoice.Where(i => i.Date == date)
                .Include(i => i.Details)
                .SelectMany(i => i.Details)
                .GroupBy(d => d.GlAccountId)
                .Select(d => new QuantityAndAmount(d.Key.ToString(), "", d.Sum(e => e.SellQuantity),
                    d.Sum(e => e.Amount))
                ).ToListAsync();

            // Description is still empty at this point, so the Name check only rules out blank
            // ids.
            var glIds = glAccounts.Where(d => d.Quantity > 0 && d.Amount > 0 && d.Name != "").Select(d => d.Name).ToList();

            // Ids are compared as strings, matching how they were stored in Name.
            var glAccountsNames = await db.GlAccount.Where(gl => glIds.Contains(gl.Id.ToString())).ToListAsync();

            // An account that has no matching GlAccount row gets an empty Description.
            glAccounts.ForEach(l => l.Description = glAccountsNames.FirstOrDefault(a => a.Id.ToString() == l.Name)?.Name ?? "");
            
            glAccounts = glAccounts.Where(d => d.Quantity > 0 && d.Amount > 0 && d.Name != "").ToList();

            DailySalesStatistics resume = null;
            
            // If either filtered list is empty, the method returns null instead of partial
            // statistics.
            if (details.Any() && glAccounts.Any())
            {
                // The four values are the top item by quantity, the top item by amount, the top
                // account by quantity and the top account by amount. When values tie, First takes
                // whichever row the ordering puts first.
                resume = new DailySalesStatistics(
                    details.OrderByDescending(i => i.Quantity).First(),
                    details.OrderByDescending(i => i.Amount).First(),
                    glAccounts.OrderByDescending(i => i.Quantity).First(),
                    glAccounts.OrderByDescending(i => i.Amount).First()
                )
                {
                    UniqueInvoiceCustomers = await factory.CreateDbContext().Invoice.Where(i => i.Date == date).Select(i => i.CustomerId)
                        .Distinct().CountAsync(),
                    Invoices = await factory.CreateDbContext().Invoice.Where(i => i.Date == date).CountAsync(),
                    InvoicesSum = await factory.CreateDbContext().Invoice.Where(i => i.Date == date).SumAsync(i => i.TotalInvoice)
                };
            }

            return resume;
        }
    }
}
