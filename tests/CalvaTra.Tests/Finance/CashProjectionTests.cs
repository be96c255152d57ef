/*
 * Checks the cash-projection queries, which group a customer's open invoices into periods by days
 * until due. The customer they read is seeded with raw SQL: three invoices, a deposit with an
 * unapplied amount, and two applied payments. Both the per-customer query and its summary are then
 * read with daysPerPeriod set to 30.
 */
using System.Security.Claims;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Finance;

[Collection("app")]
public class CashProjectionTests(AppFixture app)
{
    /// <summary>
    /// A customer with a prepayment of 20 and three invoices of 100: one due in 45 days, one 10
    /// days overdue with 30 paid, and one paid in full.
    /// </summary>
    private async Task<string> CustomerWithInvoicesAsync(string company)
    {
        // The random hex suffix gives each run its own customer, which the test later picks out of
        // the company's customers by id.
        var customer = $"CP{Random.Shared.Next():X}";
        // The upper bound leaves room for invoice + 1 and invoice + 2 without overflow. The
        // deposit reuses this number as its own id.
        var invoice = Random.Shared.NextInt64(1, long.MaxValue - 10);
        var today = DateOnly.FromDateTime(DateTime.Today);
        using var scope = app.Services.CreateScope();
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
        // Dates are relative to today, so one invoice is always due 45 days ahead and two are 10
        // days overdue. The deposit details apply 30 to invoice + 1 and 100 to invoice + 2, which
        // leaves balances of 100, 70 and 0.
        await context.Database.ExecuteSqlAsync($@"
INSERT INTO customer (id, name, credit_limit) VALUES ({customer}, 'Cash Projection Customer', 0);
INSERT INTO invoice (id, customer_id, orig_order_id, date, due_date, total_invoice)
VALUES ({invoice}, {customer}, 0, {today}, {today.AddDays(45)}, 100), ({invoice + 1}, {customer}, 0, {today.AddDays(-40)}, {today.AddDays(-10)}, 100),
    ({invoice + 2}, {customer}, 0, {today.AddDays(-40)}, {today.AddDays(-10)}, 100);
INSERT INTO deposit (id, customer_id, amount_not_applied) VALUES ({invoice}, {customer}, 20);
INSERT INTO deposit_detail (id, line_num, invoice_id, payment_applied, discount_applied, discount_earned)
VALUES ({invoice}, 1, {invoice + 1}, 30, 0, 'N'), ({invoice}, 2, {invoice + 2}, 100, 0, 'N');");
        return customer;
    }

    [Fact]
    public async Task CashProjectionBucketsOpenInvoicesByDaysUntilDue()
    {
        var company = await app.CompanyIdAsync();
        var customer = await CustomerWithInvoicesAsync(company);
        // Signs in with a ReadRecord claim for the company, and the claim is passed to both
        // queries.
        var token = await app.SignInAsync("cash", new Claim("ReadRecord", $"{company}/R"));

        var result = await app.GraphQLAsync(@"{ cashProjectionCustomerInvoices(daysPerPeriod: 30) { customerId name totalPrepayAmount totalDue periods { period minDays maxDays openInvoices { balance } } }
            cashProjectionCustomerInvoicesSummary(daysPerPeriod: 30) { period openInvoices { balance } } }", null, token, company);

        Assert.False(result.TryGetProperty("errors", out _), result.ToString());
        var row = result.GetProperty("data").GetProperty("cashProjectionCustomerInvoices").EnumerateArray().Single(c => c.GetProperty("customerId").GetString() == customer);
        Assert.Equal("Cash Projection Customer", row.GetProperty("name").GetString());
        Assert.Equal(20, row.GetProperty("totalPrepayAmount").GetDecimal());
        // 150 is the open balances of 100 and 70 less the 20 prepayment. The fully paid invoice
        // adds nothing.
        Assert.Equal(150, row.GetProperty("totalDue").GetDecimal());
        // Periods are keyed by number. Period 0 holds the overdue 70, period 1 is returned
        // although empty, and period 2 spans days 31 to 60 and holds the invoice due in 45 days.
        var periods = row.GetProperty("periods").EnumerateArray().ToDictionary(p => p.GetProperty("period").GetInt32());
        Assert.Equal([0, 1, 2], periods.Keys.Order());
        Assert.Equal(70, Assert.Single(periods[0].GetProperty("openInvoices").EnumerateArray()).GetProperty("balance").GetDecimal());
        Assert.Empty(periods[1].GetProperty("openInvoices").EnumerateArray());
        Assert.Equal((31, 60), (periods[2].GetProperty("minDays").GetInt32(), periods[2].GetProperty("maxDays").GetInt32()));
        Assert.Equal(100, Assert.Single(periods[2].GetProperty("openInvoices").EnumerateArray()).GetProperty("balance").GetDecimal());
        // The summary is only checked to contain a period 2 with a 100 balance, since other
        // customers of the company can add rows to it.
        Assert.Contains(result.GetProperty("data").GetProperty("cashProjectionCustomerInvoicesSummary").EnumerateArray(),
            p => p.GetProperty("period").GetInt32() == 2 && p.GetProperty("openInvoices").EnumerateArray().Any(i => i.GetProperty("balance").GetDecimal() == 100));
    }
}
