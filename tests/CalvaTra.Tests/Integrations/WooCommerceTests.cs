/*
 * Checks that a change to an item in the company's database is pushed to the store product with
 * the same SKU. The test creates a product with the item's id as SKU on a local server answering
 * the WooCommerce REST API, then enables the integration pointing at that server. It inserts the
 * item with a new price and description, and keeps rewriting the price and polling the store until
 * a product with that SKU shows the new regular price.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Items;
using CalvaTra.Integrations.ECommerce.WooCommerce;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using StandIns;

namespace CalvaTra.Tests.Integrations;

[Collection("app")]
public class WooCommerceTests(AppFixture app)
{
    [Fact]
    public async Task ItemChangeIsPushedToTheStoreProduct()
    {
        var companyId = await app.CompanyIdAsync();
        // The item id doubles as the product SKU, and the store is later filtered by it;
        // Next(100000) gives a suffix from 0 to 99999.
        var itemId = $"DRILL-{Random.Shared.Next(100000)}";
        await using var store = await StandInServer.StartAsync(new WooCommerceStandIn().Map);
        using var client = new HttpClient { BaseAddress = new Uri(store.Url) };
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes("ck_store:cs_store")));
        (await client.PostAsJsonAsync("/wp-json/wc/v3/products", new { name = "Drill", sku = itemId, regular_price = "99.00" })).EnsureSuccessStatusCode();
        await using var _ = await app.EnableIntegrationAsync(companyId, "ecommerce", "woocommerce", new WooCommerceConfig
        {
            WooCommerceInstances = { new WooCommerceInstance { BaseUrl = store.Url, ConsumerKey = "ck_store", ConsumerSecret = "cs_store" } }
        });

        await using var scope = app.CompanyScope(companyId);
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContext();
        context.Item.Add(new Item { Id = itemId, Description = "Cordless drill", ListPrice = 129.99m });
        await context.SaveChangesAsync();

        // The company's changes are listened to from a few seconds after the company exists, so the
        // change is repeated until the store shows it.
        JsonElement product = default;
        // Up to 18 tries five seconds apart, about 90 seconds in all. FirstOrDefault leaves
        // product as default, whose ValueKind is Undefined, until a product with regular_price
        // 129.99 comes back, and that ends the loop.
        for (var attempt = 0; attempt < 18 && product.ValueKind != JsonValueKind.Object; attempt++)
        {
            // ExecuteUpdateAsync writes straight to the database without going through the tracked
            // item, setting the price to the value it already holds.
            await context.Item.Where(i => i.Id == itemId).ExecuteUpdateAsync(s => s.SetProperty(i => i.ListPrice, 129.99m));
            await Task.Delay(TimeSpan.FromSeconds(5));
            product = JsonDocument.Parse(await client.GetStringAsync($"/wp-json/wc/v3/products?sku={itemId}")).RootElement
                .EnumerateArray().FirstOrDefault(p => p.GetProperty("regular_price").GetString() == "129.99");
        }

        Assert.Equal(JsonValueKind.Object, product.ValueKind);
        // The expected name is the item's Description, not "Drill" as the product was created, so
        // the push must also have rewritten the product name.
        Assert.Equal("Cordless drill", product.GetProperty("name").GetString());
    }
}
