/*
 * Reads sales invoices from the company database context to build dashboard figures and search
 * queries. GetTopCustomersAsync ranks customers by invoice total or count within a date range.
 * GetInvoiceTotalsByPeriod sums invoices into PostgreSQL date_trunc buckets using parameterised
 * SQL. GetQueryable delegates to SearchBy, which returns either the whole invoice set or the rows
 * matched by generated search SQL, optionally untracked. Every method returns data or queries
 * only; nothing here writes changes.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Database;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Sales.Invoices.Repositories.Models;
using CalvaTra.DataModels.Invoices;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Sales.Invoices.Repositories
{
    /// <summary>
    /// Creates the sales invoices repository
    /// </summary>
    public class InvoicesRepository : IInvoicesRepository
    {
        private readonly CompanyDbContext context;

        /// <summary>
        /// Sets up the Invoices repository
        /// </summary>
        public InvoicesRepository(CompanyDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Amount and Qty are aliases that share the values of Total and Count, so either name of a
        /// pair sorts the same way.
        /// </summary>
        public enum TopCustomersSort
        {
            Total,
            Count,
            Amount = Total,
            Qty = Count
        }
        public async Task<IEnumerable<TopCustomers>> GetTopCustomersAsync(DateTime from, DateTime to, int qty,
            TopCustomersSort sort = TopCustomersSort.Total)
        {
            // Grouping on both id and name lets the name be projected from the key. Ordering
            // happens before Take, so qty limits the ranked result, not the input rows.
            return await context.Invoice
                .AsNoTracking()
                .Include(i => i.Customer)
                .Where(i => i.Date != null && !string.IsNullOrEmpty(i.CustomerId))
                .Where(i => i.Date >= from.Date && i.Date <= to.Date)
                .GroupBy(i => new {i.CustomerId, i.Customer.Name})
                .OrderByDescending(g => sort == TopCustomersSort.Total ? g.Sum(i => i.TotalInvoice) : g.Count())
                .Select(g => new TopCustomers(g.Key.CustomerId!, g.Key.Name, g.Sum(i => i.TotalInvoice), g.Count()))
                .Take(qty)
                .ToListAsync();
        }

        public enum InvoiceTotalsPeriod
        {
            Week,
            Month,
            Year
        }
        
        /// <summary>
        /// Gets a list of  invoice totals and counts by Week, Month or Year
        /// </summary>
        /// <param name="startDate">Date to use as reference to start count from</param>
        /// <param name="period">Period for the query, week, month year</param>
        /// <param name="qty">Number of <paramref name="period"/> to count backwards from <paramref name="startDate"/> </param>
        /// <returns>A list of totals and counts by period</returns>
        public async Task<IEnumerable<InvoiceTotalsByPeriod>> GetInvoiceTotalsByPeriod(DateTime startDate,
            InvoiceTotalsPeriod period, int qty)
        {
            // Each non-throwing switch arm assigns truncateTo inside its tuple as a side effect
            // and keeps only the date in Item2, so this initial value is always replaced.
            var truncateTo = "year";
            
            // For Week, ((int)DayOfWeek + 6) % 7 is the number of days since Monday: for a
            // Wednesday (3), that is 2, so with qty 2 the start moves back 14 + 2 = 16 days, to
            // the Monday two weeks before the current week's Monday.
            var fromDate = period switch
            {
                InvoiceTotalsPeriod.Year => (truncateTo = "year", new DateTime(startDate.Year - qty, 1, 1)).Item2,
                InvoiceTotalsPeriod.Month => (truncateTo = "month", new DateTime(startDate.AddMonths(-qty).Year, startDate.AddMonths(-qty).Month, 1)).Item2,
                // date_trunc's weeks start on Monday, so the range does too.
                InvoiceTotalsPeriod.Week => (truncateTo = "week", startDate.AddDays(-(qty * 7) - ((int) startDate.DayOfWeek + 6) % 7)).Item2,
                _ => throw new ArgumentOutOfRangeException(nameof(period), period, null)
            };
            // The range covers qty whole periods plus the partial period containing startDate,
            // hence LIMIT qty + 1. FromSqlInterpolated sends each interpolated value as a
            // parameter.
            return await context.InvoiceTotalsByPeriod
                .FromSqlInterpolated(
                    $@"
SELECT date_trunc({truncateTo}, i.date) period_start, SUM(i.total_invoice) total_sales, COUNT(i.id) qty_transactions
FROM invoice i
WHERE i.date IS NOT NULL AND i.date BETWEEN {DateOnly.FromDateTime(fromDate)} AND {DateOnly.FromDateTime(startDate)}
GROUP BY period_start
ORDER BY period_start
LIMIT {qty + 1};
")
                .AsNoTracking()
                .ToListAsync();
        }

        /// <inheritdoc />
        public IQueryable<Invoice> GetQueryable(bool untracked = false)
        {
            return SearchBy(null, untracked);
        }

        /// <inheritdoc />
        public IQueryable<Invoice> SearchBy(string? searchBy, bool untracked = false)
        {
            IQueryable<Invoice> result;
            // A null or whitespace term skips the search SQL and yields every invoice, which is
            // how GetQueryable gets the full set.
            if (searchBy.IsNullOrWhitespace())
            {
                result = context.Invoice.AsQueryable();
            }
            else
            {
                var searchSql = SuperSearchHelpers.GenerateSearchSql<Invoice>(context, searchBy);
                result = context.Invoice.FromSqlRaw(searchSql.Sql, searchSql.Parameters);
            }

            if (untracked)
            {
                result = result.AsNoTracking();
            }

            return result;
        }
    }

    namespace Models
    {

        /// <summary>
        /// GetTopCustomersAsync fills these positionally from the group key, the TotalInvoice sum
        /// and the row count.
        /// </summary>
        public record TopCustomers(string CustomerId, string CustomerName, decimal InvoicesTotal, int InvoiceTransactions);

        public record TopItems(string ItemId, string ItemName, decimal InvoicesTotal, decimal InvoiceTransactions);
        
    }
}
