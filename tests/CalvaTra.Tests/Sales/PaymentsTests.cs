/*
 * Checks that the payment GraphQL fields read deposit rows. The first test inserts a deposit with
 * raw SQL, including a jsonb tendered_details document, then reads it back through the list, the
 * single-record field and the costing flag. That user holds only a ReadRecord claim for the
 * company's "D" records, with no admin claim. The second test asks for an id that cannot exist and
 * expects a null payment with one error.
 */
using System.Security.Claims;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Sales;

[Collection("app")]
public class PaymentsTests(AppFixture app)
{
    [Fact]
    public async Task PaymentsAndPaymentReadTheDepositView()
    {
        var company = await app.CompanyIdAsync();
        // A random positive long keeps this deposit's id clear of other rows.
        var id = Random.Shared.NextInt64(1, long.MaxValue);
        using (var scope = app.Services.CreateScope())
        {
            await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
            // The JSON keys become the payment fields name, payTypeId and amountTendered. The
            // tendered amount array comes back as its JSON text.
            var tendered = $"{{\"name\": \"Counter sale\", \"pay_type_id\": \"CASH\", \"amount_tendered\": [12.5]}}";
            // EF Core turns the interpolated id and tendered values into SQL parameters. The
            // ::jsonb cast converts the text parameter into jsonb.
            await context.Database.ExecuteSqlAsync($"INSERT INTO deposit (id, customer_id, amount_not_applied, tendered_details) VALUES ({id}, 'C1', 0, {tendered}::jsonb)");
        }
        var token = await app.SignInAsync("payments", new Claim("ReadRecord", $"{company}/D"));

        var result = await app.GraphQLAsync("query($id: Long!) { canViewPaymentCosting payments(first: 50) { totalCount nodes { id } } payment(id: $id) { name payTypeId amountTendered } }",
            new { id }, token, company);

        Assert.False(result.TryGetProperty("errors", out _), result.ToString());
        var data = result.GetProperty("data");
        Assert.True(data.GetProperty("canViewPaymentCosting").GetBoolean());
        Assert.Contains(data.GetProperty("payments").GetProperty("nodes").EnumerateArray(), p => p.GetProperty("id").GetInt64() == id);
        Assert.Equal("Counter sale", data.GetProperty("payment").GetProperty("name").GetString());
        Assert.Equal("CASH", data.GetProperty("payment").GetProperty("payTypeId").GetString());
        Assert.Equal("[12.5]", data.GetProperty("payment").GetProperty("amountTendered").GetString());
    }

    [Fact]
    public async Task PaymentOfAnUnknownIdIsAnError()
    {
        var company = await app.CompanyIdAsync();
        var token = await app.SignInAsync("payments", new Claim("ReadRecord", $"{company}/D"));

        // Ids come from positive longs here, so -1 matches no deposit.
        var result = await app.GraphQLAsync("{ payment(id: -1) { id } }", null, token, company);

        // The missing record yields a null payment together with exactly one error, rather than an
        // empty object.
        Assert.Equal(System.Text.Json.JsonValueKind.Null, result.GetProperty("data").GetProperty("payment").ValueKind);
        Assert.Single(result.GetProperty("errors").EnumerateArray());
    }
}
