/*
 * Tests sales order and web store GraphQL operations through two helpers: WebStoreAsync creates a
 * store and AddAsync creates an order with one line per amount. An admin token drives the full
 * add, update, list and delete cycle and the link between orders, lines, items and stores. A token
 * that also carries a WebStoreId claim stands for a store client. The store-client tests check
 * what that client can see and change. Orders of other stores read as null for it, while updating
 * or deleting them, or reading another store, ends in a GraphQL error.
 */
using System.Security.Claims;
using System.Text.Json;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Tests.Sales;

[Collection("app")]
public class SalesOrderTests(AppFixture app)
{
    /// <summary>
    /// One selection set is shared by the add and update mutations, so both answers expose the same
    /// fields.
    /// </summary>
    private const string Fields = "id num webStoreId isDraft orderTotal lineItems { id description amount lineNum }";

    /// <summary>
    /// SalesTestData.Data fails the test if the mutation returns errors, so a returned id always
    /// belongs to a created store.
    /// </summary>
    private async Task<Guid> WebStoreAsync(string token, string company)
    {
        var result = await app.GraphQLAsync("mutation { webStoreAdd(input: { name: \"Shop\", notes: \"online\" }) { id name } }", null, token, company);
        return SalesTestData.Data(result).GetProperty("webStoreAdd").GetProperty("id").GetGuid();
    }

    /// <summary>
    /// Adds a non-draft order dated with a +02:00 offset, with a line per amount described as "Line
    /// {amount}". A null webStoreId leaves the store choice to the server.
    /// </summary>
    private async Task<JsonElement> AddAsync(string token, string company, Guid? webStoreId, params decimal[] amounts)
    {
        var result = await app.GraphQLAsync($"mutation($i: SalesOrderAddInput!) {{ salesOrderAdd(input: $i) {{ {Fields} }} }}",
            new { i = new { date = "2024-05-01T10:00:00+02:00", isDraft = false, webStoreId, lineItems = amounts.Select(a => new { description = $"Line {a}", amount = a }) } },
            token, company);
        return SalesTestData.Data(result).GetProperty("salesOrderAdd");
    }

    [Fact]
    public async Task OrdersAreAddedUpdatedListedAndDeleted()
    {
        var (token, company) = await SalesTestData.AdminAsync(app);
        // Lines of 10 and 5 give an order total of 15.
        var added = await AddAsync(token, company, null, 10, 5);
        var id = added.GetProperty("id").GetGuid();
        Assert.Equal(15, added.GetProperty("orderTotal").GetDecimal());

        // The update sends the line of 5 with its id, omits the line of 10 and adds a new line of
        // 1 without an id. The total then becomes 5 + 1 = 6.
        var kept = added.GetProperty("lineItems").EnumerateArray().First(l => l.GetProperty("amount").GetDecimal() == 5).GetProperty("id").GetGuid();
        var updated = SalesTestData.Data(await app.GraphQLAsync($"mutation($i: SalesOrderUpdateInput!) {{ salesOrderUpdate(input: $i) {{ {Fields} }} }}",
            new { i = new { id, date = "2024-05-02T00:00:00Z", isDraft = false, lineItems = new object[] { new { id = kept, description = "Kept", amount = 5 }, new { description = "New", amount = 1 } } } },
            token, company)).GetProperty("salesOrderUpdate");
        Assert.Equal(6, updated.GetProperty("orderTotal").GetDecimal());
        // The kept line keeps its id through the update and is reported with lineNum 0.
        Assert.Contains(updated.GetProperty("lineItems").EnumerateArray(), l => l.GetProperty("id").GetGuid() == kept && l.GetProperty("lineNum").GetInt64() == 0);

        var listed = SalesTestData.Data(await app.GraphQLAsync("{ salesOrders(first: 100) { totalCount nodes { id } } }", null, token, company));
        Assert.Contains(listed.GetProperty("salesOrders").GetProperty("nodes").EnumerateArray(), o => o.GetProperty("id").GetGuid() == id);

        // After a successful delete, reading the order returns null without errors, since Data
        // asserts there are none.
        var deleted = SalesTestData.Data(await app.GraphQLAsync("mutation($id: UUID!) { salesOrderDelete(id: $id) }", new { id }, token, company));
        Assert.True(deleted.GetProperty("salesOrderDelete").GetBoolean());
        var found = SalesTestData.Data(await app.GraphQLAsync("query($id: UUID!) { salesOrder(id: $id) { id } }", new { id }, token, company));
        Assert.Equal(JsonValueKind.Null, found.GetProperty("salesOrder").ValueKind);
    }

    [Fact]
    public async Task OrdersAreReadWithTheirLinesTheirItemsAndTheirStore()
    {
        var (token, company) = await SalesTestData.AdminAsync(app);
        var item = SalesTestData.NewId();
        await using (var db = await SalesTestData.ContextAsync(app))
        {
            db.Item.Add(new Item { Id = item, Description = "Plank" });
            await db.SaveChangesAsync();
        }
        var store = await WebStoreAsync(token, company);
        // Both lines point at the same item, and the order is tied to the new store.
        var id = SalesTestData.Data(await app.GraphQLAsync("mutation($i: SalesOrderAddInput!) { salesOrderAdd(input: $i) { id } }",
            new { i = new { date = "2024-05-01T10:00:00Z", isDraft = false, webStoreId = store, lineItems = new[] { new { itemId = item, amount = 1 }, new { itemId = item, amount = 2 } } } },
            token, company)).GetProperty("salesOrderAdd").GetProperty("id").GetGuid();

        // The fragment is used by both the single-order field and the list, so both must resolve
        // the store and each line's item.
        var read = SalesTestData.Data(await app.GraphQLAsync("query($id: UUID!) { salesOrder(id: $id) { ...O } salesOrders(first: 100) { nodes { id ...O } } } fragment O on SalesOrderView { webStore { id } lineItems { item { description } } }",
            new { id }, token, company));

        // Both the single read and the list entry must pass the same checks.
        foreach (var order in new[] { read.GetProperty("salesOrder"), read.GetProperty("salesOrders").GetProperty("nodes").EnumerateArray().Single(o => o.GetProperty("id").GetGuid() == id) })
        {
            Assert.Equal(store, order.GetProperty("webStore").GetProperty("id").GetGuid());
            Assert.Equal(["Plank", "Plank"], order.GetProperty("lineItems").EnumerateArray().Select(l => l.GetProperty("item").GetProperty("description").GetString()));
        }
    }

    [Fact]
    public async Task WebStoreClientsWorkOnlyWithTheirOwnStoresOrders()
    {
        var (adminToken, company) = await SalesTestData.AdminAsync(app);
        // Two stores are made by the admin, and one order is placed in the store the client will
        // not own.
        var (ownStore, otherStore) = (await WebStoreAsync(adminToken, company), await WebStoreAsync(adminToken, company));
        var other = (await AddAsync(adminToken, company, otherStore, 1)).GetProperty("id").GetGuid();
        // AdminAsync adds the CompanyAdmin claim, so this token differs from the admin's only by
        // the WebStoreId claim.
        var (storeToken, _) = await SalesTestData.AdminAsync(app, new Claim("WebStoreId", ownStore.ToString()));

        // The client asks for the other store, but the order is stored under the client's own
        // store.
        var own = await AddAsync(storeToken, company, otherStore, 1);
        Assert.Equal(ownStore, own.GetProperty("webStoreId").GetGuid());

        var listed = SalesTestData.Data(await app.GraphQLAsync("{ salesOrders(first: 100) { nodes { webStoreId } } }", null, storeToken, company));
        // Every order listed for the client belongs to its own store.
        Assert.All(listed.GetProperty("salesOrders").GetProperty("nodes").EnumerateArray(), o => Assert.Equal(ownStore, o.GetProperty("webStoreId").GetGuid()));
        // Reading another store's order gives null without an error.
        var single = SalesTestData.Data(await app.GraphQLAsync("query($id: UUID!) { salesOrder(id: $id) { id } }", new { id = other }, storeToken, company));
        Assert.Equal(JsonValueKind.Null, single.GetProperty("salesOrder").ValueKind);

        // An update by the client on the other store's order fails with an error whose path starts
        // at salesOrderUpdate.
        var update = await app.GraphQLAsync("mutation($i: SalesOrderUpdateInput!) { salesOrderUpdate(input: $i) { id } }",
            new { i = new { id = other, date = "2024-05-02T00:00:00Z", isDraft = false, lineItems = Array.Empty<object>() } }, storeToken, company);
        Assert.Equal("salesOrderUpdate", update.GetProperty("errors")[0].GetProperty("path")[0].GetString());
        var delete = await app.GraphQLAsync("mutation($id: UUID!) { salesOrderDelete(id: $id) }", new { id = other }, storeToken, company);
        Assert.Equal("salesOrderDelete", delete.GetProperty("errors")[0].GetProperty("path")[0].GetString());
        // The admin can still read the order, so the refused delete removed nothing.
        Assert.NotEqual(JsonValueKind.Null, SalesTestData.Data(await app.GraphQLAsync("query($id: UUID!) { salesOrder(id: $id) { id } }", new { id = other }, adminToken, company)).GetProperty("salesOrder").ValueKind);
    }

    [Fact]
    public async Task WebStoresAreManagedAndAStoreClientSeesOnlyItsOwn()
    {
        var (token, company) = await SalesTestData.AdminAsync(app);
        var id = await WebStoreAsync(token, company);
        var other = await WebStoreAsync(token, company);

        // Only the name is sent in the update; notes is requested to read back what the update
        // left in place.
        var updated = SalesTestData.Data(await app.GraphQLAsync("mutation($id: UUID!) { webStoreUpdate(input: { id: $id, name: \"Renamed\" }) { name notes } }", new { id }, token, company));
        Assert.Equal("Renamed", updated.GetProperty("webStoreUpdate").GetProperty("name").GetString());

        var (storeToken, _) = await SalesTestData.AdminAsync(app, new Claim("WebStoreId", id.ToString()));
        var stores = SalesTestData.Data(await app.GraphQLAsync("{ webStores { id } }", null, storeToken, company)).GetProperty("webStores");
        // The client's store list holds exactly its own store.
        Assert.Equal(id, Assert.Single(stores.EnumerateArray()).GetProperty("id").GetGuid());
        // Unlike salesOrder, asking for another store by id returns an error on the webStore
        // field.
        var refused = await app.GraphQLAsync("query($id: UUID!) { webStore(id: $id) { id } }", new { id = other }, storeToken, company);
        Assert.Equal("webStore", refused.GetProperty("errors")[0].GetProperty("path")[0].GetString());

        // The first delete reports true. Deleting the same id again reports false because the
        // store is already gone.
        Assert.True(SalesTestData.Data(await app.GraphQLAsync("mutation($id: UUID!) { webStoreDelete(id: $id) }", new { id = other }, token, company)).GetProperty("webStoreDelete").GetBoolean());
        Assert.False(SalesTestData.Data(await app.GraphQLAsync("mutation($id: UUID!) { webStoreDelete(id: $id) }", new { id = other }, token, company)).GetProperty("webStoreDelete").GetBoolean());
    }
}
