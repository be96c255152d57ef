/*
 * Tests the lumber boards GraphQL API and its validation for the test company. Each test signs in
 * with record claims for the company and inserts a purchase order with one detail line straight
 * into the database. It then adds boards through boardAdd or boardsAdd, and the boards listing
 * must join in each board's purchase order and details. Other cases cover a board without a
 * production run, a batch where one board names an unknown order, a repeated board id, a reader
 * without update rights, and BoardValidationService reporting a missing board id or load number.
 */
using System.Security.Claims;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.DataModels.PurchaseOrders;
using CalvaTra.Lumber.Validation;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Lumber;

[Collection("app")]
public class BoardsTests(AppFixture app)
{
    /// <summary>
    /// Shared mutation; selecting the validation fieldId and message lets tests see which field was
    /// refused and why.
    /// </summary>
    private const string BoardAdd = "mutation($i: BoardAddInput) { boardAdd(input: $i) { isValid data { boardId } validation { fieldId message } } }";

    /// <summary>
    /// Signs in with ReadRecord and UpdateRecord both set to the company id followed by /O; the
    /// reader test below signs in without UpdateRecord and is refused.
    /// </summary>
    private async Task<(string Company, string Token)> SignInAsync()
    {
        var company = await app.CompanyIdAsync();
        var token = await app.SignInAsync("boards",
            new Claim("ReadRecord", $"{company}/O"), new Claim("UpdateRecord", $"{company}/O"));
        return (company, token);
    }

    /// <summary>
    /// The random id runs from 1 to long.MaxValue - 1, and the one detail line carries item
    /// OAK-4/4, which the listing test reads back.
    /// </summary>
    private async Task<long> PurchaseOrderAsync(string company)
    {
        using var scope = app.Services.CreateScope();
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
        var order = new PurchaseOrder { Id = Random.Shared.NextInt64(1, long.MaxValue), VendorName = "Mill", Details = [new PurchaseOrderDetail { LineNum = 1, ItemId = "OAK-4/4", Amount = 12.5m }] };
        context.PurchaseOrder.Add(order);
        await context.SaveChangesAsync();
        return order.Id;
    }

    /// <summary>
    /// An anonymous object serialized as the GraphQL BoardAddInput, so its property names must
    /// match the input's fields; boardId is a parameter so tests can find the board again.
    /// </summary>
    private static object Board(long boardId, long purchaseOrderId) =>
        new { loadNumber = 4, boardId, purchaseOrderId, productionRunNumber = "R1", species = "Oak", footage = 2.5m };

    [Fact]
    public async Task BoardAddSavesABoardThatBoardsListsWithItsPurchaseOrder()
    {
        var (company, token) = await SignInAsync();
        var order = await PurchaseOrderAsync(company);
        var boardId = Random.Shared.NextInt64(1, long.MaxValue);

        var added = (await app.GraphQLAsync(BoardAdd, new { i = Board(boardId, order) }, token, company)).GetProperty("data").GetProperty("boardAdd");
        Assert.True(added.GetProperty("isValid").GetBoolean(), added.ToString());

        // canViewBoards and canAddBoards are asked with the same token, so both must be true for a
        // user holding the read and update claims.
        var boards = await app.GraphQLAsync("{ canViewBoards canAddBoards boards(first: 50) { totalCount nodes { boardId species purchaseOrder { id vendorName details { itemId } } } } }", null, token, company);
        // Any GraphQL error fails the test, with the whole response as the assert message.
        Assert.False(boards.TryGetProperty("errors", out _), boards.ToString());
        Assert.True(boards.GetProperty("data").GetProperty("canViewBoards").GetBoolean());
        Assert.True(boards.GetProperty("data").GetProperty("canAddBoards").GetBoolean());
        var board = boards.GetProperty("data").GetProperty("boards").GetProperty("nodes").EnumerateArray()
            .Single(b => b.GetProperty("boardId").GetInt64() == boardId);
        Assert.Equal("Oak", board.GetProperty("species").GetString());
        Assert.Equal(order, board.GetProperty("purchaseOrder").GetProperty("id").GetInt64());
        Assert.Equal("Mill", board.GetProperty("purchaseOrder").GetProperty("vendorName").GetString());
        // details[0] is the single line PurchaseOrderAsync inserted.
        Assert.Equal("OAK-4/4", board.GetProperty("purchaseOrder").GetProperty("details")[0].GetProperty("itemId").GetString());
    }

    [Fact]
    public async Task BoardWithoutProductionRunIsSavedAndTwoHundredBoardsAreListed()
    {
        var (company, token) = await SignInAsync();
        var boardId = Random.Shared.NextInt64(1, long.MaxValue);

        // The input leaves out productionRunNumber and species; the saved board's id must still
        // come back in data.
        var added = (await app.GraphQLAsync(BoardAdd, new { i = new { loadNumber = 4, boardId, purchaseOrderId = await PurchaseOrderAsync(company), footage = 1.5m } }, token, company))
            .GetProperty("data").GetProperty("boardAdd");
        // If a page of 200 were not served, data.boards would be null and GetProperty on it would
        // throw.
        var boards = await app.GraphQLAsync("{ boards(first: 200) { nodes { boardId purchaseOrder { id vendorName details { itemId } } } } }", null, token, company);

        Assert.Equal(boardId, added.GetProperty("data").GetProperty("boardId").GetInt64());
        Assert.NotEmpty(boards.GetProperty("data").GetProperty("boards").GetProperty("nodes").EnumerateArray());
    }

    [Fact]
    public async Task BoardsAddRefusesABoardOfAnUnknownPurchaseOrderAndKeepsTheOthers()
    {
        var (company, token) = await SignInAsync();
        var order = await PurchaseOrderAsync(company);

        // Results come back in input order, so index 0 is the board of the inserted order and
        // index 1 the board naming order + 1. Since the order id is at most long.MaxValue - 1,
        // adding one cannot overflow.
        var result = await app.GraphQLAsync("mutation($i: [BoardAddInput]) { boardsAdd(input: $i) { isValid validation { fieldId message } } }",
            new { i = new[] { Board(Random.Shared.NextInt64(1, long.MaxValue), order), Board(Random.Shared.NextInt64(1, long.MaxValue), order + 1) } }, token, company);

        var results = result.GetProperty("data").GetProperty("boardsAdd").EnumerateArray().ToList();
        Assert.True(results[0].GetProperty("isValid").GetBoolean(), result.ToString());
        Assert.False(results[1].GetProperty("isValid").GetBoolean());
        Assert.Contains(results[1].GetProperty("validation").EnumerateArray(), v => v.GetProperty("fieldId").GetString() == "PurchaseOrderId");
    }

    [Fact]
    public async Task BoardAddRefusesABoardWithTheKeyOfASavedOne()
    {
        var (company, token) = await SignInAsync();
        var board = Board(Random.Shared.NextInt64(1, long.MaxValue), await PurchaseOrderAsync(company));

        // The same object is sent twice, so the second add repeats the saved board's key and must
        // fail on BoardId with a message containing "already exists".
        var first = (await app.GraphQLAsync(BoardAdd, new { i = board }, token, company)).GetProperty("data").GetProperty("boardAdd");
        var second = (await app.GraphQLAsync(BoardAdd, new { i = board }, token, company)).GetProperty("data").GetProperty("boardAdd");

        Assert.True(first.GetProperty("isValid").GetBoolean(), first.ToString());
        Assert.False(second.GetProperty("isValid").GetBoolean());
        Assert.Contains(second.GetProperty("validation").EnumerateArray(), v => v.GetProperty("fieldId").GetString() == "BoardId"
            && v.GetProperty("message").GetString().Contains("already exists"));
    }

    [Fact]
    public async Task BoardAddNeedsThePurchaseOrderUpdatePolicy()
    {
        var company = await app.CompanyIdAsync();
        var token = await app.SignInAsync("boards-reader", new Claim("ReadRecord", $"{company}/O"));

        // Without the update claim, boardAdd comes back null and the first error carries
        // AUTH_NOT_AUTHORIZED, so the Board(1, 1) input never has to be valid.
        var result = await app.GraphQLAsync(BoardAdd, new { i = Board(1, 1) }, token, company);

        Assert.Equal(JsonValueKind.Null, result.GetProperty("data").GetProperty("boardAdd").ValueKind);
        Assert.Equal("AUTH_NOT_AUTHORIZED", result.GetProperty("errors")[0].GetProperty("extensions").GetProperty("code").GetString());
    }

    /// <summary>
    /// Each row leaves out one of the two values and names the one field that must be reported.
    /// </summary>
    [Theory]
    [InlineData(null, 4L, "BoardId")]
    [InlineData(9L, null, "LoadNumber")]
    public async Task ABoardNeedsItsIdAndLoadNumber(long? boardId, long? loadNumber, string field)
    {
        var company = await app.CompanyIdAsync();
        using var scope = app.Services.CreateScope();
        // Configure runs before the validation service is resolved so its lookups use the test
        // company; a real purchase order is inserted so only the missing value is reported.
        scope.ServiceProvider.GetRequiredService<ScopeConfigurationService>().Configure(company);
        var service = scope.ServiceProvider.GetRequiredService<BoardValidationService>();

        var result = await service.Validate(new BoardValidate { BoardId = boardId, LoadNumber = loadNumber, PurchaseOrderId = await PurchaseOrderAsync(company) },
            new BoardValidationContext { State = CalvaTra.API.Validation.EntityState.New });

        // Distinct collapses several messages on the same field, and Assert.Single then fails if
        // any other field was also flagged.
        Assert.Equal(field, Assert.Single(result.GetFlattenedResults().Select(n => n.FieldId).Distinct()));
    }
}
