/*
 * Tests salespeople through GraphQL. The first test walks one salesperson through add, update,
 * read and delete, checking that the update replaces the commission list. The second test stores a
 * customer with invoices and a work order for one salesperson. It then checks that the monthly
 * statistics include only the current month's rows.
 */
using System.Text.Json;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.Tests.Contacts;

[Collection("app")]
public class SalespeopleTests(AppFixture app)
{
    [Fact]
    public async Task SalespersonIsAddedUpdatedReadAndDeleted()
    {
        var (token, company) = await app.AdminAsync();

        // Commission rates are sent and read back as strings.
        var added = (await app.GraphQLAsync("""
            mutation { salespersonAdd(input: { name: "Sam Seller", commissions: [{ category: "A", rate: "5" }, { category: "B", rate: "7" }] }) { isValid data { id } } }
            """, null, token, company)).Data().GetProperty("salespersonAdd");
        Assert.True(added.GetProperty("isValid").GetBoolean());
        var id = added.GetProperty("data").GetProperty("id").GetString();
        Assert.False(string.IsNullOrWhiteSpace(id));

        // The update keeps category A with a new rate and drops category B.
        (await app.GraphQLAsync("""
            mutation($id: String!) { salespersonUpdate(input: { id: $id, name: "Sam Seller", phone: "555-0100", commissions: [{ category: "A", rate: "6" }] }) { isValid } }
            """, new { id }, token, company)).Data();
        var read = (await app.GraphQLAsync("""
            query($id: String!) { canViewSalespeople salesperson(id: $id) { phone commissions { category rate } } salespeople(first: 200) { totalCount nodes { id } } }
            """, new { id }, token, company)).Data();
        var salesperson = read.GetProperty("salesperson");
        Assert.Equal("555-0100", salesperson.GetProperty("phone").GetString());
        // After the update exactly one commission remains, with rate "6".
        var commission = Assert.Single(salesperson.GetProperty("commissions").EnumerateArray());
        Assert.Equal("6", commission.GetProperty("rate").GetString());
        Assert.Contains(read.GetProperty("salespeople").GetProperty("nodes").EnumerateArray(), s => s.GetProperty("id").GetString() == id);

        // Delete returns a boolean, and afterwards the salesperson reads as JSON null.
        var deleted = (await app.GraphQLAsync("mutation($id: String!) { salespersonDelete(id: $id) }", new { id }, token, company)).Data();
        Assert.True(deleted.GetProperty("salespersonDelete").GetBoolean());
        var gone = (await app.GraphQLAsync("query($id: String!) { salesperson(id: $id) { id } }", new { id }, token, company)).Data();
        Assert.Equal(JsonValueKind.Null, gone.GetProperty("salesperson").ValueKind);
    }

    [Fact]
    public async Task SalespersonStatisticsSumTheMonthsInvoicesAndWorkOrders()
    {
        var (token, company) = await app.AdminAsync();
        var id = ContactsData.NewId("S");
        // The upper bound of long.MaxValue / 2 keeps number + 1 and number + 2 from overflowing.
        var number = Random.Shared.NextInt64(1_000_000, long.MaxValue / 2);
        var today = DateTime.Today;
        // Two invoices this month total 100 + 50 = 150. The 999 invoice is dated two years back
        // and must be left out of this month's sum.
        await app.AddAsync(company, new Customer { Id = id, Name = "Sales Customer" },
            new Invoice { Id = number, CustomerId = id, SalespersonId = id, Date = today, TotalInvoice = 100 },
            new Invoice { Id = number + 1, CustomerId = id, SalespersonId = id, Date = today, TotalInvoice = 50 },
            new Invoice { Id = number + 2, CustomerId = id, SalespersonId = id, Date = today.AddYears(-2), TotalInvoice = 999 },
            new WorkOrder { Id = number, CustomerId = id, SalespersonId = id, Date = today, TotalInvoice = 30 });

        var data = (await app.GraphQLAsync("""
            query($id: String!) { salespersonSalesByMonth(salespersonId: $id) { id value } salespersonOrdersByMonth(salespersonId: $id) { id value } }
            """, new { id }, token, company)).Data();

        // The month id is the year and the two-digit month joined by a hyphen.
        var month = $"{today:yyyy-MM}";
        var sales = Assert.Single(data.GetProperty("salespersonSalesByMonth").EnumerateArray());
        Assert.Equal(month, sales.GetProperty("id").GetString());
        Assert.Equal(150, sales.GetProperty("value").GetInt64());
        // The work order's 30 counts toward orders, not sales.
        Assert.Equal(30, Assert.Single(data.GetProperty("salespersonOrdersByMonth").EnumerateArray()).GetProperty("value").GetInt64());
    }
}
