/*
 * Drives the Rentals area's Razor pages over HTTP. Contracts, groups and rental types are added,
 * edited and deleted through their forms, the shell pages are opened, and a rental is signed and
 * opened by number. Every client carries the test company's cookie and doesn't follow redirects,
 * so each post is checked by its 302 and Location header. PostFormAsync opens a page before
 * posting so the antiforgery cookie and token match. Stored data is checked through a fresh
 * company context.
 */
using System.Net;
using System.Text.RegularExpressions;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Rentals;
using Microsoft.AspNetCore.Mvc.Testing.Handlers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Rentals;

/// <summary>
/// The Rentals area's pages as a browser uses them: in the test company (its cookie), each form
/// posted back with the antiforgery token the page gave.
/// </summary>
[Collection("app")]
public class RentalPagesTests(AppFixture app)
{
    private async Task<HttpClient> ClientAsync()
    {
        var cookies = new System.Net.CookieContainer();
        // The CompanyId cookie selects the company; the handler also keeps cookies the app sets,
        // such as the antiforgery cookie the posted token must match.
        cookies.Add(new Uri("http://localhost"), new Cookie("CompanyId", await app.CompanyIdAsync()));
        // CreateDefaultClient adds only the given handler and no redirect handling, so a 302 comes
        // back to the test as it is.
        return app.CreateDefaultClient(new CookieContainerHandler(cookies));
    }

    private async Task<CompanyDbContext> ContextAsync()
    {
        var company = await app.CompanyIdAsync();
        // Each call opens a new context, so a read after a request sees what the app saved, not
        // entities tracked earlier.
        return app.Services.CreateScope().ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
    }

    /// <summary>
    /// Opens the page, then posts the given fields with the token of its form.
    /// </summary>
    private static async Task<HttpResponseMessage> PostFormAsync(HttpClient client, string page, string action, Dictionary<string, string> fields)
    {
        var opened = await client.GetAsync(page);
        var html = await opened.Content.ReadAsStringAsync();
        Assert.True(opened.IsSuccessStatusCode, html);
        // The pattern needs the attributes in the order name, type, value, as the form renders
        // them; the token is written into the caller's dictionary.
        fields["__RequestVerificationToken"] = Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        return await client.PostAsync(action, new FormUrlEncodedContent(fields));
    }

    private static void AssertRedirect(HttpResponseMessage response, string location)
    {
        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        // Compared as the original, unresolved text, so the relative location must match exactly,
        // e.g. "/rentals/rentalcontracts".
        Assert.Equal(location, response.Headers.Location?.OriginalString);
    }

    [Fact]
    public async Task AContractAddedThroughTheAddPageShowsOnTheIndex()
    {
        var client = await ClientAsync();
        var name = $"Contract {Guid.NewGuid():N}";

        // The add page is both opened and posted to; the unique name lets the index check find
        // this contract among others.
        var response = await PostFormAsync(client, "/rentals/rentalcontracts/add", "/rentals/rentalcontracts/add",
            new() { ["Contract.Name"] = name, ["Contract.Notes"] = "Weekly", ["Contract.HtmlLayout"] = "<p>Terms</p>" });

        AssertRedirect(response, "/rentals/rentalcontracts");
        Assert.Contains(name, await client.GetStringAsync("/rentals/rentalcontracts"));
    }

    [Fact]
    public async Task AContractEditedThroughTheEditPageKeepsItsNewValues()
    {
        var id = Guid.NewGuid().ToString();
        await using (var context = await ContextAsync())
        {
            // Seeded directly, so only the edit path is under test.
            context.RentalContracts.Add(new RentalContract { Id = id, Name = "Old", HtmlLayout = "<p>Old</p>", Added = DateTime.Now });
            await context.SaveChangesAsync();
        }
        var client = await ClientAsync();

        // The page is opened with the id so its form renders; BillCode, absent before, must be
        // saved along with the new name and layout.
        var response = await PostFormAsync(client, $"/rentals/rentalcontracts/edit?id={id}", "/rentals/rentalcontracts/edit",
            new() { ["RentalContract.Id"] = id, ["RentalContract.Name"] = "New", ["RentalContract.HtmlLayout"] = "<p>New</p>", ["RentalContract.BillCode"] = "BC1" });

        AssertRedirect(response, "/rentals/rentalcontracts");
        await using var check = await ContextAsync();
        var contract = await check.RentalContracts.SingleAsync(c => c.Id == id);
        Assert.Equal(("New", "<p>New</p>", "BC1"), (contract.Name, contract.HtmlLayout, contract.BillCode));
    }

    [Theory]
    [InlineData("rentalcontracts")]
    [InlineData("rentalgroups")]
    [InlineData("rentaltypes")]
    public async Task DeletingNeedsTheConfirmStep(string page)
    {
        var id = $"D{Random.Shared.Next():X}";
        await using (var context = await ContextAsync())
        {
            // The arms have different types, so the value is added as object and the entity type
            // comes from the instance; any page but the first two gets a RentalTypeTemplate.
            context.Add<object>(page switch
            {
                "rentalcontracts" => new RentalContract { Id = id, Name = id, Added = DateTime.Now },
                "rentalgroups" => new RentalGroup { Id = id, Name = id, Added = DateTime.Now },
                _ => new RentalTypeTemplate { Id = id, Added = DateTime.Now }
            });
            await context.SaveChangesAsync();
        }
        var client = await ClientAsync();
        // Looks in all three tables, so one check serves every page of the theory.
        async Task<bool> ExistsAsync()
        {
            await using var context = await ContextAsync();
            return await context.RentalContracts.AnyAsync(c => c.Id == id) || await context.RentalGroups.AnyAsync(g => g.Id == id)
                || await context.RentalTypeTemplates.AnyAsync(t => t.Id == id);
        }

        // The first post only marks the row: the page comes back with a confirm link and the row
        // stays.
        var marked = await PostFormAsync(client, $"/rentals/{page}", $"/rentals/{page}?handler=Delete&id={id}", new());

        Assert.Equal(HttpStatusCode.OK, marked.StatusCode);
        // The link's ampersand is HTML-encoded in the markup, hence "&amp;".
        Assert.Contains($"?id={id}&amp;handler=ConfirmDelete", await marked.Content.ReadAsStringAsync());
        Assert.True(await ExistsAsync());

        // The confirm post removes the row and redirects to the index.
        AssertRedirect(await PostFormAsync(client, $"/rentals/{page}", $"/rentals/{page}?handler=ConfirmDelete&id={id}", new()), $"/rentals/{page}");
        Assert.False(await ExistsAsync());
    }

    [Fact]
    public async Task AGroupAddedAndRenamedThroughItsPagesShowsOnTheIndex()
    {
        var client = await ClientAsync();
        var id = $"G{Random.Shared.Next():X}";

        AssertRedirect(await PostFormAsync(client, "/rentals/rentalgroups/add", "/rentals/rentalgroups/add",
            new() { ["RentalGroup.Id"] = id, ["RentalGroup.Name"] = "Lifts" }), "/rentals/rentalgroups");
        var edit = await client.GetStringAsync($"/rentals/rentalgroups/edit?id={id}");
        // The edit form's Added value is read back and posted as both Added and Updated, so the
        // final check shows Added kept a real date and not the default.
        var added = Regex.Match(edit, "name=\"RentalGroup.Added\" value=\"([^\"]+)\"").Groups[1].Value;
        AssertRedirect(await PostFormAsync(client, $"/rentals/rentalgroups/edit?id={id}", "/rentals/rentalgroups/edit",
            new() { ["RentalGroup.Id"] = id, ["RentalGroup.Name"] = "Scissor lifts", ["RentalGroup.Added"] = added, ["RentalGroup.Updated"] = added }), "/rentals/rentalgroups");

        Assert.Contains("Scissor lifts", await client.GetStringAsync("/rentals/rentalgroups"));
        await using var context = await ContextAsync();
        Assert.NotEqual(default, (await context.RentalGroups.SingleAsync(g => g.Id == id)).Added);
    }

    [Fact]
    public async Task ImportCodesAddsAGroupForEachNewItemStockCode()
    {
        var code = $"S{Random.Shared.Next():X}";
        await using (var context = await ContextAsync())
        {
            // A fresh stock code, so no group with that id exists before the import.
            context.Item.Add(new Item { Id = $"IT{Random.Shared.Next():X}", Description = "Excavator", StockCode = code });
            await context.SaveChangesAsync();
        }
        var client = await ClientAsync();
        // The index must offer the ImportCodes handler before it is posted.
        Assert.Contains("handler=ImportCodes", await client.GetStringAsync("/rentals/rentalgroups"));

        AssertRedirect(await PostFormAsync(client, "/rentals/rentalgroups", "/rentals/rentalgroups?handler=ImportCodes", new()), "/rentals/rentalgroups");

        await using var check = await ContextAsync();
        // The new group takes the stock code as both its id and its name.
        Assert.Equal(code, (await check.RentalGroups.SingleAsync(g => g.Id == code)).Name);
    }

    [Fact]
    public async Task ARentalTypeAddedThroughTheAddPageGetsItsOwnId()
    {
        var client = await ClientAsync();

        // An empty id is posted; the app is expected to give the type a GUID.
        AssertRedirect(await PostFormAsync(client, "/rentals/rentaltypes/add", "/rentals/rentaltypes/add", new() { ["RentalType.Id"] = "" }), "/rentals/rentaltypes");

        await using var context = await ContextAsync();
        // The newest type by Added is taken to be the one just posted.
        var type = await context.RentalTypeTemplates.OrderByDescending(t => t.Added).FirstAsync();
        Assert.True(Guid.TryParse(type.Id, out _));
        Assert.Contains(type.Id, await client.GetStringAsync("/rentals/rentaltypes"));
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"/rentals/rentaltypes/edit?id={type.Id}")).StatusCode);
    }

    [Theory]
    [InlineData("/rentals")]
    [InlineData("/rentals/notifications")]
    [InlineData("/rentals/items?itemId=X")]
    [InlineData("/rentals/scheduler")]
    [InlineData("/rentals/scheduler/rentalEdit?id=abc")]
    [InlineData("/rentals/tasks/dispatcher")]
    [InlineData("/rentals/tasks/truckingdetail")]
    [InlineData("/rentals/tasks/yard")]
    [InlineData("/rentals/guest/thankyou?signalr=true")]
    public async Task TheShellPagesOpen(string page)
    {
        var response = await (await ClientAsync()).GetAsync(page);

        // Only the status is checked; the body becomes the failure message.
        Assert.True(response.StatusCode == HttpStatusCode.OK, await response.Content.ReadAsStringAsync());
    }

    private async Task<Rental> RentalAsync()
    {
        await using var context = await ContextAsync();
        var contract = new RentalContract { Id = Guid.NewGuid().ToString(), Name = "Standard", HtmlLayout = "<p>Standard terms</p>", Added = DateTime.Now };
        var customer = new DataModels.Contacts.Customer { Id = $"C{Random.Shared.Next():X}", Name = "Ada Rentals", StreetAddress = "1 Main St" };
        // The rental is Out for seven days with a contract, so signing has a layout to keep and a
        // status to change.
        var rental = new Rental { Id = Guid.NewGuid().ToString(), Number = Random.Shared.Next(1, int.MaxValue), CustomerId = customer.Id, ContractId = contract.Id, Status = RentalStatus.Out, Days = 7, Added = DateTime.Now };
        context.AddRange(contract, customer, rental);
        await context.SaveChangesAsync();
        return rental;
    }

    [Fact]
    public async Task ASignaturePostedOnTheSignPageConfirmsTheRentalAndKeepsTheContractSigned()
    {
        var rental = await RentalAsync();
        var client = await ClientAsync();
        var page = $"/rentals/guest/customersign/{rental.Id}";
        Assert.Contains($"Rental {rental.Number}", await client.GetStringAsync(page));

        // The signature is a data URL; a valid post redirects to the thank-you page.
        AssertRedirect(await PostFormAsync(client, page, page, new() { ["Rental.Id"] = rental.Id, ["Signature"] = "data:image/png;base64,AAAA" }), "/rentals/guest/thankyou?signalr=true");

        await using var context = await ContextAsync();
        var signed = await context.Rentals.Include(r => r.ContractSignatures).SingleAsync(r => r.Id == rental.Id);
        // Signing confirms the rental but leaves the days and the customer as they were.
        Assert.Equal((RentalStatus.Confirmed, 7, rental.CustomerId), (signed.Status, signed.Days, signed.CustomerId));
        var signature = Assert.Single(signed.ContractSignatures);
        // The signature row holds both the signature and the contract's HtmlLayout.
        Assert.Equal(("data:image/png;base64,AAAA", "<p>Standard terms</p>"), (signature.Signature, signature.HtmlLayout));
    }

    [Fact]
    public async Task TheRentalPageOpenedByNumberGoesToTheRentalById()
    {
        var rental = await RentalAsync();

        // The rental number goes where the id belongs; the page redirects to itself with the real
        // id.
        var response = await (await ClientAsync()).GetAsync($"/rentals/scheduler/rentalEdit?id={rental.Number}");

        AssertRedirect(response, $"/rentals/scheduler/rentalEdit?id={rental.Id}");
    }
}
