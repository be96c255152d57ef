/*
 * Exposes customer statistics as GraphQL query fields: the customer total, a breakdown by customer
 * type, counts by region, per-customer sales over a date range, monthly repeat or new customer
 * counts, and twelve-month sales and order series for one customer. Each resolver creates its own
 * database context from the injected factory, so calls share no state and need no particular
 * order. Most queries are LINQ that Entity Framework turns into SQL, while the repeat/new count
 * runs raw PostgreSQL through Dapper on the context's connection.
 */
using CalvaTra.Core.Configuration;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.WebServer.Lib.GraphQL.Models;
using CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Models;
using CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Constants;
using Dapper;
using GreenDonut;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL;

/// <summary>
/// Adds these methods as fields on the root Query type instead of defining a GraphQL type of its
/// own.
/// </summary>
[ExtendObjectType("Query")]
public class CustomerStatisticQueries
{
    /// <summary>
    /// Picks the grouping key in CustomerRegionCounts, where Zip and a null region both fall
    /// through to grouping by ZipCodeId.
    /// </summary>
    public enum CustomerRegionOptions
    {
        Zip,
        City,
        State
    }

    /// <summary>
    /// Sets both how far back CustomerRepeatNewCounts looks and the unit that dates are truncated
    /// to.
    /// </summary>
    public enum CustomerRepeatNewCountPeriod
    {
        Month,
        Year
    }

    /// <summary>
    /// REPEAT counts customers invoiced in a later period than their setup period, or with no setup
    /// date at all, while NEW counts customers invoiced within their setup period.
    /// </summary>
    public enum CustomerRepeatNewCountMode
    {
        REPEAT,
        NEW
    }

    [Authorize(Policy = "CustomersRead")]
    public async Task<long?> CustomerCount([Service] ICompanyDbContextFactory factory)
    {
        CompanyDbContext dbContext = factory.CreateDbContext();
        // Counts every customer row with no filter, so the nullable result always holds a value
        // here.
        long? value = await dbContext.Customer.LongCountAsync();
        return value;
    }

    [Authorize(Policy = "CustomersRead")]
    public async Task<List<LabeledStatisticValue>> CustomerTypeCounts([Service] ICompanyDbContextFactory factory,
        bool includeBlank = true)
    {
        // With includeBlank false, customers whose type id is null or empty are dropped. Groups
        // arrive ordered largest first, so the "other" entry built below ends up last.
        List<LabeledStatisticValue> data = await factory.CreateDbContext().Customer
            .Include(c => c.CustomerType)
            .Where(c => includeBlank || (c.CustomerTypeId != null && c.CustomerTypeId != ""))
            .GroupBy(c => new { c.CustomerTypeId, c.CustomerType.Description })
            .OrderByDescending(g => g.Count())
            .Select(g => new LabeledStatisticValue(g.Key.Description, g.Count(), g.Key.CustomerTypeId))
            .ToListAsync();
        // Returns nothing when zero or one group exists, since a single slice gives no useful
        // breakdown.
        if (data.Count <= 1)
        {
            return new List<LabeledStatisticValue>();
        }

        long sum = 0;
        data.ForEach(c => sum += c.Value);
        List<string> labels = new();
        List<string> ids = new();
        long otherTotal = 0L;
        List<LabeledStatisticValue> result = new();
        foreach (LabeledStatisticValue labeledStatisticValue in data)
        {
            // Folds groups under a tenth of the total into "other", using integer division: with a
            // total of 95 the cutoff is 9, so a group of 8 is folded and a group of 9 is kept.
            if (labeledStatisticValue.Value < sum / 10)
            {
                if (!string.IsNullOrEmpty(labeledStatisticValue.Label))
                {
                    labels.Add(labeledStatisticValue.Label);
                }

                if (!string.IsNullOrEmpty(labeledStatisticValue.Id))
                {
                    ids.Add(labeledStatisticValue.Id);
                }

                otherTotal += labeledStatisticValue.Value;
                continue;
            }

            result.Add(labeledStatisticValue);
        }

        if (otherTotal > 0)
        {
            // Joins the folded groups' labels and ids with commas into one entry. This is skipped
            // when nothing was folded.
            result.Add(new LabeledStatisticValue(string.Join(", ", labels), otherTotal, string.Join(", ", ids)));
        }

        return result;
    }

    [Authorize(Policy = "CustomersRead")]
    public async Task<List<StatisticValue>> CustomerRegionCounts([Service] ICompanyDbContextFactory factory,
        CustomerRegionOptions? region, int qtyResults = 10, bool includeBlank = true)
    {
        // Null grouping keys are reported as "(not set)", and Take after the descending order
        // keeps the qtyResults largest regions.
        return await factory.CreateDbContext().Customer
            .Include(c => c.ZipCode)
            .Where(c => includeBlank || (c.ZipCodeId != null && c.ZipCodeId != ""))
            .GroupBy(c => region == CustomerRegionOptions.State ? c.ZipCode.State : region == CustomerRegionOptions.City ? c.ZipCode.City : c.ZipCodeId)
            .OrderByDescending(g => g.Count())
            .Select(g => new StatisticValue(g.Key ?? "(not set)", g.Count()))
            .Take(qtyResults)
            .ToListAsync();
    }

    [Authorize(Policy = "InvoicesRead")]
    public async Task<List<CustomerSalesStatistic>> CustomerInvoiceStatisticsAsync(DateTime startDate, DateTime endDate,
        SalesType type, [Service] ICompanyDbContextFactory factory)
    {
        // WorkOrder reads work orders, and every other sales type reads invoices. Dates are
        // compared by their date part, so the whole end day is included. Rows are grouped per
        // customer together with the coordinates of the first location, falling back to 0,0 when
        // there is no location or it has no coordinates.
        if (type == SalesType.WorkOrder)
        {
            return await factory.CreateDbContext().WorkOrder.Where(i =>
                    i.Date.HasValue && i.Date.Value.Date >= startDate.Date && i.Date.Value.Date <= endDate.Date)
                .Include(o => o.Customer)
                .ThenInclude(c => c.Locations)
                .GroupBy(i => new WorkOrderGroup(
                    i.CustomerId,
                    i.Customer.Name,
                    i.Customer.Locations.Count > 0 && i.Customer.Locations.First().Coordinates != null ? i.Customer.Locations.First().Coordinates.X : 0D,
                    i.Customer.Locations.Count > 0 && i.Customer.Locations.First().Coordinates != null ? i.Customer.Locations.First().Coordinates.Y : 0D))
                .Select(i => new CustomerSalesStatistic
                {
                    Total = (int)i.Sum(t => t.TotalInvoice),
                    CustomerName = i.Key.Name,
                    Invoices = i.Count(),
                    CoordinateX = i.Key.X,
                    CoordinateY = i.Key.Y,
                })
                .ToListAsync();
        }

        // Same grouping and projection as the work order branch, applied to invoices.
        return await factory.CreateDbContext().Invoice.Where(i =>
                i.Date.HasValue && i.Date.Value.Date >= startDate.Date && i.Date.Value.Date <= endDate.Date)
            .Include(o => o.Customer)
            .ThenInclude(c => c.Locations)
            .GroupBy(i => new WorkOrderGroup(
                i.CustomerId,
                i.Customer.Name,
                i.Customer.Locations.Count > 0 && i.Customer.Locations.First().Coordinates != null
                    ? i.Customer.Locations.First().Coordinates.X
                    : 0D,
                i.Customer.Locations.Count > 0 && i.Customer.Locations.First().Coordinates != null
                    ? i.Customer.Locations.First().Coordinates.Y
                    : 0D))
            .Select(i => new CustomerSalesStatistic
            {
                Total = (int)i.Sum(t => t.TotalInvoice),
                CustomerName = i.Key.Name,
                Invoices = i.Count(),
                CoordinateX = i.Key.X,
                CoordinateY = i.Key.Y,
            })
            .ToListAsync();
    }

    [Authorize(Policy = "CustomersRead")]
    public Task<IEnumerable<StatisticValue>> CustomerRepeatNewCounts([Service] ICompanyDbContextFactory factory,
        CustomerRepeatNewCountPeriod period = CustomerRepeatNewCountPeriod.Month,
        CustomerRepeatNewCountMode mode = CustomerRepeatNewCountMode.REPEAT)
    {
        // Monthly mode looks back two years and yearly mode fifteen. The start is then snapped to
        // the first of that month, so a call on the 17th starts on the 1st of the same month two
        // years earlier.
        DateTime date = period == CustomerRepeatNewCountPeriod.Month ? DateTime.Now.AddYears(-2) : DateTime.Now.AddYears(-15);
        DateTime start = new(date.Year, date.Month, 1);
        string periodType = period == CustomerRepeatNewCountPeriod.Month ? "month" : "year";
        // These are PostgreSQL to_char patterns, so each period id is a date string like
        // year-month-01 that sorts in calendar order.
        string format = period == CustomerRepeatNewCountPeriod.Month ? "YYYY-MM-01" : "YYYY-01-01";
        // A null setup_date makes the comparison null, so such customers are excluded from NEW and
        // are counted in REPEAT only through the added OR clause.
        char eqType = mode == CustomerRepeatNewCountMode.REPEAT ? '>' : '=';
        string setupCriteria = mode == CustomerRepeatNewCountMode.REPEAT ? "OR c.setup_date IS NULL" : "";

        // COUNT(DISTINCT c.id) counts a customer once per period however many invoices they have.
        // Dapper maps the id and value columns onto StatisticValue, and the task is returned
        // without awaiting.
        return factory.CreateDbContext().Database.GetDbConnection().QueryAsync<StatisticValue>(
            $@"SELECT d.id, COUNT(DISTINCT c.id) AS value
FROM customer c
	JOIN invoice i on i.customer_id = c.id,
	LATERAL (SELECT to_char(date_trunc('{periodType}', i.date), '{format}') AS id) d
WHERE i.date >= '{start}' AND (date_trunc('{periodType}', i.date) {eqType} date_trunc('{periodType}', c.setup_date) {setupCriteria})
GROUP BY d.id
ORDER BY d.id");
    }

    [Authorize(Policy = "CustomersRead")]
    public async Task<List<StatisticValue>> CustomerSalesByMonth([Service] ICompanyDbContextFactory factory, string customerId)
    {
        DateTime now = DateTime.Now;
        // Starts on the first day of the month eleven months back, so the current month plus
        // eleven earlier ones give at most twelve buckets. Months with no work orders are simply
        // absent.
        DateTime oneYearAgo = now.AddMonths(-11);
        DateTime from = new(oneYearAgo.Year, oneYearAgo.Month, 1);

        // Sums work order totals per calendar month of this customer, labelled year-month with a
        // zero-padded month.
        List<StatisticValue> data = await factory.CreateDbContext().WorkOrder
            .Where(w => w.CustomerId == customerId)
            .Where(w => w.Date.HasValue && w.Date.Value >= from.Date)
            .OrderBy(w => w.Date)
            .GroupBy(w => new { Year = w.Date.Value.Year, Month = w.Date.Value.Month })
            .Select(g => new StatisticValue($"{g.Key.Year}-{g.Key.Month.ToString().PadLeft(2, '0')}", Convert.ToInt64(g.Sum(s => s.TotalInvoice))))
            .ToListAsync();
        // Sorts in memory because the OrderBy before GroupBy does not fix the order of the groups.
        // The zero-padded ids compare lexically in chronological order.
        data.Sort((a, b) => string.Compare(a.Id, b.Id));

        return data;
    }

    [Authorize(Policy = "CustomersRead")]
    public async Task<List<StatisticValue>> CustomerOrdersByMonth([Service] ICompanyDbContextFactory factory, string customerId)
    {
        DateTime now = DateTime.Now;
        DateTime oneYearAgo = now.AddMonths(-11);
        DateTime from = new(oneYearAgo.Year, oneYearAgo.Month, 1);

        // Same monthly bucketing as CustomerSalesByMonth, but summing invoice totals.
        List<StatisticValue> data = await factory.CreateDbContext().Invoice
            .Where(i => i.CustomerId == customerId)
            .Where(i => i.Date.HasValue && i.Date.Value >= from.Date)
            .OrderBy(i => i.Date)
            .GroupBy(i => new { Year = i.Date.Value.Year, Month = i.Date.Value.Month })
            .Select(g => new StatisticValue($"{g.Key.Year}-{g.Key.Month.ToString().PadLeft(2, '0')}", Convert.ToInt64(g.Sum(s => s.TotalInvoice))))
            .ToListAsync();
        // Orders the months chronologically by their zero-padded ids, as in CustomerSalesByMonth.
        data.Sort((a, b) => string.Compare(a.Id, b.Id));

        return data;
    }
}
