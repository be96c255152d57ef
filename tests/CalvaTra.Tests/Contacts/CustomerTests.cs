/*
 * Tests adding, reading, updating and searching customers through the GraphQL API, checking
 * results both in the JSON responses and in the company database. AddAsync sends the Add mutation
 * and returns the customerAdd result whether or not it is valid. AddedIdAsync builds on it and
 * also requires the result to be valid. ReadAsync opens a short-lived company DbContext to check
 * what was stored. Each test signs in through the shared AppFixture and works in the company it is
 * given, adding rows directly or through mutations before reading them back.
 */
using System.Security.Claims;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Integrations.AddressLookup.Google;
using CalvaTra.Tests.Integrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using StandIns;

namespace CalvaTra.Tests.Contacts;

/// <summary>
/// xUnit gives every class in the "app" collection the same AppFixture and runs those classes one
/// after another, not in parallel.
/// </summary>
[Collection("app")]
public class CustomerTests(AppFixture app)
{
    /// <summary>
    /// $quote defaults to an empty string, so callers that have no quote record can leave it out.
    /// The selection asks for isValid, the new id and the validation notices together, so one shape
    /// serves both the accepting and the refusing tests.
    /// </summary>
    private const string Add = """
        mutation($input: CustomerAddInput!, $quote: String! = "") {
          customerAdd(input: $input, quoteRecordId: $quote) { isValid data { id } validation { fieldId message } }
        }
        """;

    /// <summary>
    /// Returns the customerAdd element without checking isValid, so the rule tests can read its
    /// validation list. The anonymous object is sent as the input and quote variables.
    /// </summary>
    private async Task<JsonElement> AddAsync(object input, string token, string company, string quote = "") =>
        (await app.GraphQLAsync(Add, new { input, quote }, token, company)).Data().GetProperty("customerAdd");

    /// <summary>
    /// The whole response is the assertion message, so a refused add shows its validation notices
    /// in the failure.
    /// </summary>
    private async Task<string> AddedIdAsync(object input, string token, string company, string quote = "")
    {
        var added = await AddAsync(input, token, company, quote);
        Assert.True(added.GetProperty("isValid").GetBoolean(), added.ToString());
        return added.GetProperty("data").GetProperty("id").GetString();
    }

    /// <summary>
    /// The context and its scope are disposed once the awaited delegate returns, so the delegate
    /// must fully load its result (SingleAsync, ToListAsync, AnyAsync) rather than return a query.
    /// </summary>
    private async Task<T> ReadAsync<T>(string company, Func<CompanyDbContext, Task<T>> read)
    {
        using var scope = app.Services.CreateScope();
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
        return await read(context);
    }

    [Fact]
    public async Task CustomerIsAddedWithItsZipCodeAndShipToNameAndGeocoded()
    {
        var (token, company) = await app.AdminAsync();
        var zip = ContactsData.NewId("Z");
        var type = ContactsData.NewId("T");
        // The customer type is stored first so that the customerTypeId in the input points at an
        // existing row.
        await app.AddAsync(company, new CustomerType { Id = type, Description = "Farm" });

        // The zip code is passed inline with its own id, city and state, and shipToNameAdd creates
        // the ship-to name along with the customer.
        var id = await AddedIdAsync(new
        {
            name = "Acme Supply", streetAddress = "1 Main St", zipCode = new { id = zip, city = "Albany", state = "NY" },
            shipToNameAdd = new { fullName = "Acme Dock" }, customerTypeId = type
        }, token, company);

        // The read also asks for customerPosted; its id is expected to equal the customer's own
        // id.
        var read = (await app.GraphQLAsync("""
            query($id: String!) {
              canViewCustomers
              customer(id: $id) {
                name zipCodeId zipCode { city } shipToName { fullName } customerType { description }
                customerPosted { id } locations { houseNumber street }
              }
            }
            """, new { id }, token, company)).Data();
        var customer = read.GetProperty("customer");
        // Checking for an object first, with the whole response as the message, makes a null
        // customer show any GraphQL errors instead of failing later in GetProperty.
        Assert.True(customer.ValueKind == JsonValueKind.Object, read.ToString());
        Assert.Equal("Acme Supply", customer.GetProperty("name").GetString());
        Assert.Equal(zip, customer.GetProperty("zipCodeId").GetString());
        Assert.Equal(("Albany", "Acme Dock", "Farm", id), (customer.GetProperty("zipCode").GetProperty("city").GetString(),
            customer.GetProperty("shipToName").GetProperty("fullName").GetString(),
            customer.GetProperty("customerType").GetProperty("description").GetString(), customer.GetProperty("customerPosted").GetProperty("id").GetString()));
        // The address change handler geocoded the customer through the default lookup.
        var location = Assert.Single(customer.GetProperty("locations").EnumerateArray());
        // The street address "1 Main St" is stored split into house number "1" and street "Main
        // St".
        Assert.Equal(("1", "Main St"), (location.GetProperty("houseNumber").GetString(), location.GetProperty("street").GetString()));
    }

    [Fact]
    public async Task CustomerAndShipToNameInOneNewZipCodeAreBothGeocoded()
    {
        var (token, company) = await app.AdminAsync();
        // The server is disposed when the test ends through the await using below. The tuple's
        // first item is not used.
        var (_, server) = await app.StartStandInAsync(new GoogleGeocodingStandIn().Map, "maps.googleapis.com");
        await using var _ = server;
        // Enables the google address_lookup integration for this company only, and disposes the
        // returned handle at the end of the test.
        await using var __ = await app.EnableIntegrationAsync(company, "address_lookup", "google", new GoogleAddressLookupConfig { ApiKey = "key" });
        var zip = ContactsData.NewId("Z");

        // The customer and its ship-to name carry the same new zip code id, so both addresses
        // refer to one zip code that does not exist before this add.
        var id = await AddedIdAsync(new
        {
            name = "Twin Supply", streetAddress = "2 River St", zipCode = new { id = zip, city = "Troy", state = "NY" },
            shipToNameAdd = new { fullName = "Twin Dock", streetAddress = "4 Dock Rd", zipCode = new { id = zip, city = "Troy", state = "NY" } }
        }, token, company);

        // The mutation returns only the customer id, so the ship-to name id is read from the
        // stored customer.
        var shipTo = (await ReadAsync(company, c => c.Customer.SingleAsync(x => x.Id == id))).ShipToNameId;
        var locations = await ReadAsync(company, c => c.Locations.Where(l => l.CustomerId == id || l.NameId == shipTo).ToListAsync());
        // Single on each owner requires exactly one location for the customer and one for the
        // ship-to name. Assert.InRange is inclusive, so X must lie from 25 to 49.
        Assert.All(new[] { locations.Single(l => l.CustomerId == id), locations.Single(l => l.NameId == shipTo) }, l => Assert.InRange(l.Coordinates.X, 25, 49));
    }

    [Fact]
    public async Task CustomerAndVendorAreReadWithLocationsTheyMayNotHave()
    {
        var (token, company) = await app.AdminAsync();
        // The same id is used for the customer, the vendor and the location, which live in
        // separate tables.
        var id = ContactsData.NewId("L");
        var postalCode = new PostalCode { Code = "12180", City = "Troy", State = "NY" };
        // The postal code's Id is used on the next line, only after this call has stored it.
        await app.AddAsync(company, new Customer { Id = id, Name = "Unlocated" }, new Vendor { Id = id, Name = "Located" }, postalCode);
        // The location belongs to the vendor alone, so the customer has none.
        await app.AddAsync(company, new DataModels.Contacts.Location { Id = id, VendorId = id, PostalCodeId = postalCode.Id });

        var data = (await app.GraphQLAsync("query($id: String!) { customer(id: $id) { name locations { id } } vendor(id: $id) { locations { verifications { provider } } } }",
            new { id }, token, company)).Data();

        Assert.Equal("Unlocated", data.GetProperty("customer").GetProperty("name").GetString());
        // A customer with no locations reads as an empty array, not null.
        Assert.Empty(data.GetProperty("customer").GetProperty("locations").EnumerateArray());
        // The vendor's one location has no verifications, and that field reads as JSON null rather
        // than an empty array.
        Assert.Equal(JsonValueKind.Null, Assert.Single(data.GetProperty("vendor").GetProperty("locations").EnumerateArray()).GetProperty("verifications").ValueKind);
    }

    [Fact]
    public async Task CustomerIsUpdatedWholeAndInPart()
    {
        var (token, company) = await app.AdminAsync();
        // Alert and terms are set here so the whole update can be shown clearing them.
        var id = await AddedIdAsync(new { name = "Old Name", alert = "Cash only", terms = "N30" }, token, company);
        var zip = ContactsData.NewId("Z");
        // The zip code is stored beforehand, so the update can refer to it by id alone.
        await app.AddAsync(company, new ZipCode { Id = zip, City = "Utica", State = "NY" });

        var updated = (await app.GraphQLAsync("""
            mutation($id: String!, $zip: String!) {
              customerUpdate(input: { id: $id, name: "New Name", officePhone: "555-0101", streetAddress: "9 Elm St", zipCode: { id: $zip } }) { isValid data { name alert terms officePhone zipCodeId } }
            }
            """, new { id, zip }, token, company)).Data().GetProperty("customerUpdate").GetProperty("data");
        // A whole update clears what the input leaves out.
        Assert.Equal(("New Name", "", "", "555-0101"), (updated.GetProperty("name").GetString(), updated.GetProperty("alert").GetString(),
            updated.GetProperty("terms").GetString(), updated.GetProperty("officePhone").GetString()));
        // The stored zip code is linked by its id and the new address geocoded with its city.
        Assert.Equal(zip, updated.GetProperty("zipCodeId").GetString());
        // PostalCode is included to read the city. SingleAsync requires the update to leave
        // exactly one location for the customer.
        var location = await ReadAsync(company, c => c.Locations.Include(l => l.PostalCode).SingleAsync(l => l.CustomerId == id));
        Assert.Equal(("Elm St", "Utica"), (location.Street, location.PostalCode.City));

        // The partial update names only alert, so name and officePhone keep the values the whole
        // update gave them.
        var partial = (await app.GraphQLAsync("""
            mutation($id: String!) { customerUpdatePartial(input: { id: $id, alert: "Call first" }) { isValid data { name alert officePhone } } }
            """, new { id }, token, company)).Data().GetProperty("customerUpdatePartial").GetProperty("data");
        Assert.Equal(("New Name", "Call first", "555-0101"), (partial.GetProperty("name").GetString(), partial.GetProperty("alert").GetString(),
            partial.GetProperty("officePhone").GetString()));
    }

    [Fact]
    public async Task SearchTakesQuotesAndWildcardsAsText()
    {
        var (token, company) = await app.AdminAsync();
        var marker = ContactsData.NewId("M");
        // The name holds an apostrophe and the SQL LIKE wildcards % and _.
        var match = await AddedIdAsync(new { name = $"O'Hara {marker} 50%_off" }, token, company);
        // This name would also match if the search dropped the apostrophe or read the wildcards as
        // patterns. For example, "50%_off" as a LIKE pattern matches "50Xoff": % matches nothing
        // and _ matches X.
        var other = await AddedIdAsync(new { name = $"OHara {marker} 50Xoff" }, token, company);
        // Both customers are indexed before searching, so the search can find either one.
        await app.IndexAsync(company, "customer", match);
        await app.IndexAsync(company, "customer", other);

        var found = (await app.GraphQLAsync("query($s: String!) { customerSearch(searchBy: $s) { nodes { id } } }",
            new { s = $"o'hara {marker} 50%_off" }, token, company)).Data();

        Assert.Equal(match, Assert.Single(found.GetProperty("customerSearch").GetProperty("nodes").EnumerateArray()).GetProperty("id").GetString());
    }

    [Fact]
    public async Task QuoteRecordFillsWhatTheNewCustomerLeavesEmpty()
    {
        var (token, company) = await app.AdminAsync();
        // The quote record's id begins with a double-quote character.
        var quote = "\"" + ContactsData.NewId("Q");
        // The quote customer has terms and an alert. The new customer gives its own alert but no
        // terms.
        await app.AddAsync(company, new Customer { Id = quote, Name = "Quote", Terms = "N30", Alert = "Quote alert" });

        var id = await AddedIdAsync(new { name = "From Quote", alert = "Own alert" }, token, company, quote);

        var customer = await ReadAsync(company, c => c.Customer.SingleAsync(x => x.Id == id));
        // Terms come from the quote because the input left them empty. Name and alert keep the
        // input's values.
        Assert.Equal(("From Quote", "N30", "Own alert"), (customer.Name, customer.Terms, customer.Alert));
    }

    [Fact]
    public async Task ReaderOfCustomersMayNotAddOne()
    {
        // Signs in without the admin helper. The only claim is ReadRecord on "{company}/C".
        var company = await app.CompanyIdAsync();
        var token = await app.SignInAsync("reader", new Claim("ReadRecord", $"{company}/C"));

        // canViewCustomers and customerCount need no variables, so null is passed.
        var read = await app.GraphQLAsync("{ canViewCustomers customerCount }", null, token, company);
        // The Add mutation is sent with the reader's token. The refusal comes back as a GraphQL
        // error, not as validation.
        var added = await app.GraphQLAsync(Add, new { input = new { name = "Not Allowed" }, quote = "" }, token, company);

        Assert.True(read.Data().GetProperty("canViewCustomers").GetBoolean());
        // The first error's extensions.code carries the refusal.
        Assert.Equal("AUTH_NOT_AUTHORIZED", added.GetProperty("errors")[0].GetProperty("extensions").GetProperty("code").GetString());
    }

    /// <summary>
    /// Each row sets one field. The name row sends only spaces, which the rule treats as missing.
    /// </summary>
    [Theory]
    [InlineData("name", "  ", "Name", "This field is required")]
    [InlineData("newCustomerId", "NO SUCH TYPE", "NewCustomerId", "Invalid New Customer Id")]
    [InlineData("taxStatus", "NOTAX", "TaxStatus", "\"NOTAX\" is not a sales tax item.")]
    [InlineData("terms", "N30R", "Terms", "You need to process and save a credit card transaction to set the terms to Recurring")]
    public async Task CustomerBreakingARuleIsRefusedWithTheRulesMessage(string field, string value, string fieldId, string message)
    {
        var (token, company) = await app.AdminAsync();
        var name = ContactsData.NewId("R");
        // Indexer initializers assign in order. When field is "name", the second entry replaces
        // the generated name with the row's value instead of throwing on a duplicate key.
        var input = new Dictionary<string, object> { ["name"] = name, [field] = value };

        var added = await AddAsync(input, token, company);

        Assert.False(added.GetProperty("isValid").GetBoolean(), added.ToString());
        // A refused add returns data as JSON null.
        Assert.Equal(JsonValueKind.Null, added.GetProperty("data").ValueKind);
        var notice = Assert.Single(added.GetProperty("validation").EnumerateArray());
        Assert.Equal((fieldId, message), (notice.GetProperty("fieldId").GetString(), notice.GetProperty("message").GetString()));
        // Checks both the generated name and the row's value, so the name row, whose value
        // replaced the generated name, is also covered.
        Assert.False(await ReadAsync(company, c => c.Customer.AnyAsync(x => x.Name == name || x.Name == value)));
    }
}
