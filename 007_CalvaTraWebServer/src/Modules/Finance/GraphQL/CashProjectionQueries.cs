/*
 * Projects when unpaid customer invoices fall due by splitting the days until each due date into
 * numbered periods of daysPerPeriod days. GetCustomerInvoices runs one SQL query that returns a
 * row for every customer and period, with that period's invoice fields left null when it has none.
 * Both public queries load those rows into memory and regroup them, either across all customers or
 * per customer.
 */
using System.Linq;

using Microsoft.EntityFrameworkCore;
using HotChocolate;
using HotChocolate.Types;
using HotChocolate.AspNetCore.Authorization;

using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Finance.Models;

namespace CalvaTra.WebServer.Modules.Finance.GraphQL
{
	[ExtendObjectType("Query")]
	public class CashProjectionQueries
	{
		/// <summary>
		/// Pools every customer's rows by period, taking the day range from the first row. A period
		/// with no invoices still appears with an empty OpenInvoices list, because the query
		/// returns it for each customer. Periods come out in ascending order, since grouping keeps
		/// the order in which keys first appear.
		/// </summary>
		[Authorize(Policy = "InvoicesRead")]
		public IQueryable<CashProjectionCustomerInvoicePeriod> CashProjectionCustomerInvoicesSummary([Service] ICompanyDbContextFactory factory, int daysPerPeriod) =>
			GetCustomerInvoices(factory, daysPerPeriod).AsEnumerable().GroupBy(d => d.Period).Select(g => new CashProjectionCustomerInvoicePeriod {
				MaxDays = g.First().MaxDays,
				MinDays = g.First().MinDays,
				Period = g.First().Period,
				OpenInvoices = g.Where(d => d.Balance != null).OrderBy(d => d.DueDate).Select(i => new CashProjectionCustomerInvoice {
					InvoiceId = i.InvoiceId,
					Date = i.Date,
					DueDate = i.DueDate,
					TotalInvoice = i.TotalInvoice,
					Paid = i.Paid,
					Balance = i.Balance
				})
			}).AsQueryable();

		/// <summary>
		/// The customer totals are repeated on every row of that customer, so reading them from the
		/// first row is enough. The null-Balance filter drops the placeholder rows of empty
		/// periods.
		/// </summary>
		[Authorize(Policy = "InvoicesRead")]
		public IQueryable<CashProjectionCustomer> CashProjectionCustomerInvoices([Service] ICompanyDbContextFactory factory, int daysPerPeriod) =>
			GetCustomerInvoices(factory, daysPerPeriod).AsEnumerable().GroupBy(r => r.CustomerId).OrderBy(g => g.Key).Select(g => new CashProjectionCustomer {
				CustomerId = g.First().CustomerId,
				Name = g.First().Name,
				TotalPrepayAmount = g.First().TotalPrepayAmount,
				TotalDue = g.First().TotalDue,
				Periods = g.GroupBy(i => i.Period).Select(pg => new CashProjectionCustomerInvoicePeriod {
					Period = pg.First().Period,
					MinDays = pg.First().MinDays,
					MaxDays = pg.First().MaxDays,
					OpenInvoices = pg.Where(i => i.Balance != null).OrderBy(d => d.DueDate).Select(i => new CashProjectionCustomerInvoice {
						InvoiceId = i.InvoiceId,
						Date = i.Date,
						DueDate = i.DueDate,
						TotalInvoice = i.TotalInvoice,
						Paid = i.Paid,
						Balance = i.Balance
					})
				})
			}).AsQueryable();

		/// <summary>
		/// daysPerPeriod must be positive because the SQL divides by it. FromSqlInterpolated sends
		/// each interpolated value as a parameter.
		/// </summary>
		private static IQueryable<CashProjectionCustomerInvoiceQueryRow> GetCustomerInvoices(ICompanyDbContextFactory factory, int daysPerPeriod)
		{
			CompanyDbContext context = factory.CreateDbContext();
			// Overdue invoices are clamped to period 0, whose range is 0 to 0 days. For example,
			// with 30 days per period, an invoice due in 45 days gets ceil(45/30) = 2, and period
			// 2 covers days 31 to 60. total_due is the open balance minus unapplied deposits.
			return context.CashProjectionCustomerInvoices.FromSqlInterpolated(@$"
WITH details AS (
	SELECT invoice_id, customer_id, date, due_date, total_invoice, paid, total_invoice - paid AS balance, 
		CASE WHEN remaining_periods > 0 THEN remaining_periods
		ELSE 0 END AS remaining_periods
	FROM (
		SELECT i.id AS invoice_id, customer_id, i.date, due_date, total_invoice, 
			SUM(COALESCE(p.payment_applied,0) + COALESCE(p.discount_applied,0)) AS paid,
			CEIL(DATE_PART('Day', due_date - NOW()) / {daysPerPeriod}) AS remaining_periods
		FROM invoice AS i
			LEFT JOIN deposit_detail AS p ON p.invoice_id = i.id and p.discount_earned != 'o'
		GROUP BY i.id, customer_id, i.date, due_date, total_invoice, remaining_periods
	) d
	WHERE total_invoice <> paid
	ORDER BY customer_id, remaining_periods DESC
), periods AS (
	SELECT *, CASE WHEN period > 0 THEN (period - 1) * {daysPerPeriod} + 1 ELSE 0 END AS min_days, period * {daysPerPeriod} AS max_days
	FROM generate_series(0, (SELECT MAX(remaining_periods) FROM details LIMIT 1)::int) AS period
		LEFT JOIN (SELECT DISTINCT(customer_id) AS customer_id FROM details) AS c ON true
), prepay AS (
	SELECT c.customer_id, COALESCE(SUM(d.amount_not_applied), 0.00) AS amount
	FROM (SELECT DISTINCT(customer_id) FROM details) c
		LEFT JOIN deposit AS d ON d.customer_id = c.customer_id
	GROUP BY c.customer_id
)
SELECT p.customer_id, resolve_name(c.name) AS name,
	SUM(balance) OVER (PARTITION BY p.customer_id) AS total_invoice_balance, prepay.amount AS total_prepay_amount,
	SUM(balance) OVER (PARTITION BY p.customer_id) - prepay.amount AS total_due,
	p.period, p.min_days, p.max_days, d.invoice_id, d.date, d.due_date, d.total_invoice, d.paid, d.balance
FROM periods AS p
	LEFT JOIN customer AS c ON c.id = p.customer_id
	LEFT JOIN details AS d ON d.customer_id = p.customer_id AND d.remaining_periods = p.period
	LEFT JOIN prepay ON prepay.customer_id = p.customer_id
ORDER BY p.customer_id, period
                ");
		}
	}
}
