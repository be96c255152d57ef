/*
 * Tests the sales dashboard GraphQL queries against the shared app fixture. Each test writes
 * customers, items and invoices straight into the company database through SalesTestData, signs in
 * as a company admin and runs one query. It then reads the values it needs from the JSON answer.
 * Other tests in the "app" collection write to the same database, so these tests use fresh ids and
 * random dates, and some checks only bound or compare values instead of matching them exactly.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Tests.Sales;

[Collection("app")]
public class InvoiceWidgetTests(AppFixture app)
{
    [Fact]
    public async Task DailyStatisticsNameTheBestItemAndAccountOfTheDay()
    {
        // A random day up to 3000 days after the start of 2031 keeps other tests' invoices off
        // this day, which the exact invoice count and sum below rely on.
        var date = new DateTime(2031, 1, 1).AddDays(Random.Shared.Next(3000));
        var (bolt, nail) = (SalesTestData.NewId(), SalesTestData.NewId());
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            var customer = SalesTestData.NewId();
            db.Customer.Add(new Customer { Id = customer, Name = "Daily" });
            db.Item.Add(new Item { Id = bolt, Description = "Bolt" });
            db.Item.Add(new Item { Id = nail, Description = "Nail" });
            // The two lines make each leader different: nail wins by quantity (30 against 1), bolt
            // wins by amount (100 against 30), and account 4100 carries the larger quantity.
            // TotalInvoice 130 matches the sum of the two amounts.
            db.Invoice.Add(new Invoice
            {
                Id = SalesTestData.NewNumber(), Date = date, CustomerId = customer, TotalInvoice = 130,
                Details = new List<InvoiceDetail>
                {
                    new() { LineNum = 1, ItemId = bolt, SellQuantity = 1, Amount = 100, GlAccountId = 4000 },
                    new() { LineNum = 2, ItemId = nail, SellQuantity = 30, Amount = 30, GlAccountId = 4100 }
                }
            });
            await db.SaveChangesAsync();
        }
        var (token, company) = await SalesTestData.AdminAsync(app);

        // The date is sent as midnight UTC of the chosen day, with the time written into the
        // format string.
        var result = await app.GraphQLAsync("query($d: DateTime!) { invoicesDailyStatistics(date: $d) { itemByQuantity { name description } itemByAmount { name } glAccountByQuantity { name } invoices invoicesSum uniqueInvoiceCustomers } }",
            new { d = date.ToString("yyyy-MM-ddT00:00:00Z") }, token, company);

        var statistics = SalesTestData.Data(result).GetProperty("invoicesDailyStatistics");
        // Item leaders come back with the item id in their name field.
        Assert.Equal(nail, statistics.GetProperty("itemByQuantity").GetProperty("name").GetString());
        Assert.Equal(bolt, statistics.GetProperty("itemByAmount").GetProperty("name").GetString());
        Assert.Equal("4100", statistics.GetProperty("glAccountByQuantity").GetProperty("name").GetString());
        // One invoice and a sum of 130 hold only while this invoice is the only one on the chosen
        // date.
        Assert.Equal(1, statistics.GetProperty("invoices").GetInt32());
        Assert.Equal(130, statistics.GetProperty("invoicesSum").GetDecimal());
    }

    [Fact]
    public async Task TotalsByPeriodCountThisMonthsInvoices()
    {
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            // The invoice has no customer and no lines, and is dated today so it falls in the
            // current month's period.
            db.Invoice.Add(new Invoice { Id = SalesTestData.NewNumber(), Date = DateTime.Today, TotalInvoice = 55 });
            await db.SaveChangesAsync();
        }
        var (token, company) = await SalesTestData.AdminAsync(app);

        var result = await app.GraphQLAsync("{ invoicesTotalByPeriod(period: MONTH, qty: 12) { periodStart totalSales qtyTransactions } }", null, token, company);

        // With twelve monthly periods, only one period starts in the current month number, so
        // Single finds exactly that period.
        var thisMonth = SalesTestData.Data(result).GetProperty("invoicesTotalByPeriod").EnumerateArray()
            .Single(p => p.GetProperty("periodStart").GetDateTime().Month == DateTime.Today.Month);
        // Other tests also add invoices today, so only a lower bound of 55 can be checked.
        Assert.True(thisMonth.GetProperty("totalSales").GetDecimal() >= 55);
    }

    /// <summary>
    /// With TOTAL, the customer with one invoice of 100000 should rank first. With COUNT, the
    /// customer with twenty invoices of 1 should rank first.
    /// </summary>
    [Theory]
    [InlineData("TOTAL", true)]
    [InlineData("COUNT", false)]
    public async Task TopCustomersAreOrderedByTheChosenSort(string sort, bool bigSpenderFirst)
    {
        var (bigSpender, frequent) = (SalesTestData.NewId(), SalesTestData.NewId());
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            db.Customer.AddRange(new Customer { Id = bigSpender, Name = "Big" }, new Customer { Id = frequent, Name = "Frequent" });
            db.Invoice.Add(new Invoice { Id = SalesTestData.NewNumber(), Date = DateTime.Today, CustomerId = bigSpender, TotalInvoice = 100000 });
            for (var i = 0; i < 20; i++)
            {
                db.Invoice.Add(new Invoice { Id = SalesTestData.NewNumber(), Date = DateTime.Today, CustomerId = frequent, TotalInvoice = 1 });
            }
            await db.SaveChangesAsync();
        }
        var (token, company) = await SalesTestData.AdminAsync(app);

        // The sort value is spliced into the query as an enum literal. A qty of 1000 keeps both
        // customers in the list despite the customers written by other tests.
        var result = await app.GraphQLAsync($"{{ customersTop(period: MONTH, sort: {sort}, qty: 1000) {{ id totalSales qtyTransactions }} }}", null, token, company);

        var ids = SalesTestData.Data(result).GetProperty("customersTop").EnumerateArray().Select(c => c.GetProperty("id").GetString()).ToList();
        // Compares the list positions of the two customers against the expected order for this
        // sort.
        Assert.Equal(bigSpenderFirst, ids.IndexOf(bigSpender) < ids.IndexOf(frequent));
        Assert.Contains(frequent, ids);
    }
}
