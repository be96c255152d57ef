/*
 * Tests the invoice document generators, declared with the DocumentGenerator attribute, through
 * the GraphQL fields that list, toggle and configure them. PackingSlipGenerator is on by default,
 * and ReceiptGenerator is off by default with ReceiptSettings as its settings. InvoiceAsync stores
 * an invoice so the list query has a transaction. Toggles and settings are changed by a user
 * holding the CompanyAdmin claim and then read back, the settings through
 * DocumentGeneratorConfigurationService.
 */
using System.Security.Claims;
using System.Text.Json;
using CalvaTra.API.DocumentGeneration;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services.DocumentGenerationAttributes;
using CalvaTra.DataModels.Invoices;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.DocumentGeneration;

/// <summary>
/// Invoice document generators the program finds in its assemblies: one on by default, one off
/// with settings.
/// </summary>
[DocumentGenerator("test-packing-slip")]
public class PackingSlipGenerator : IDocumentGenerator<Invoice>
{
}

/// <summary>
/// Off unless enabled, with its settings stored as ReceiptSettings.
/// </summary>
[DocumentGenerator("test-receipt", typeof(ReceiptSettings), defaultEnabled: false)]
public class ReceiptGenerator : IDocumentGenerator<Invoice>
{
}

public class ReceiptSettings
{
    /// <summary>
    /// Holds the footer value sent as the "footer" key in the settings JSON.
    /// </summary>
    public string Footer { get; set; }
}

[Collection("app")]
public class DocumentGenerationTests(AppFixture app)
{
    /// <summary>
    /// The entity is fixed to Invoice. The transaction id is a string variable.
    /// </summary>
    private const string List = "query($t: String!) { documentGenerationListDocuments(entityId: \"Invoice\", transactionId: $t) { generatorId transactionId } }";
    private const string Toggle = "mutation($g: String!, $e: Boolean!) { documentGenerationGeneratorToggle(entityId: \"Invoice\", generatorId: $g, enabled: $e) { generatorId } }";

    private async Task<long> InvoiceAsync(string company)
    {
        // Ids fall between 1,000,000 and 8,999,999.
        var id = Random.Shared.NextInt64(1_000_000, 9_000_000);
        using var scope = app.Services.CreateScope();
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
        // The invoice is stored directly, with only an id and a date, so the list query has a real
        // transaction.
        context.Invoice.Add(new Invoice { Id = id, Date = DateTime.Today });
        await context.SaveChangesAsync();
        return id;
    }

    /// <summary>
    /// Keeps only the generator ids, in the order the response gives them.
    /// </summary>
    private static IEnumerable<string> Generators(JsonElement result) =>
        result.GetProperty("data").GetProperty("documentGenerationListDocuments").EnumerateArray().Select(d => d.GetProperty("generatorId").GetString());

    [Fact]
    public async Task AdministratorSwitchesGeneratorsAndOnlyEnabledOnesAreListed()
    {
        var company = await app.CompanyIdAsync();
        // The CompanyAdmin claim for this company is what the toggle and settings mutations are
        // run with.
        var token = await app.SignInAsync("documents", new Claim("CompanyAdmin", company));
        var invoice = (await InvoiceAsync(company)).ToString();

        var entities = (await app.GraphQLAsync("{ documentGenerationEntities { id } }", token: token, company: company))
            .GetProperty("data").GetProperty("documentGenerationEntities").EnumerateArray().Select(e => e.GetProperty("id").GetString());
        // Read before any toggle: the receipt generator is off by default, so only the packing
        // slip is expected.
        var before = Generators(await app.GraphQLAsync(List, new { t = invoice }, token, company));
        await app.GraphQLAsync(Toggle, new { g = "test-packing-slip", e = false }, token, company);
        // Turns the packing slip off and the receipt on, so the lists before and after show
        // opposite generators.
        await app.GraphQLAsync(Toggle, new { g = "test-receipt", e = true }, token, company);
        var after = Generators(await app.GraphQLAsync(List, new { t = invoice }, token, company));
        var hasGenerator = await app.GraphQLAsync("{ documentGenerationHasGenerator(entityId: \"Invoice\") }", token: token, company: company);

        Assert.Contains("Invoice", entities);
        Assert.Contains("WorkOrder", entities);
        Assert.Equal(new[] { "test-packing-slip" }, before);
        Assert.Equal(new[] { "test-receipt" }, after);
        Assert.True(hasGenerator.GetProperty("data").GetProperty("documentGenerationHasGenerator").GetBoolean());
    }

    [Fact]
    public async Task GeneratorSettingsAreStoredAndUnknownOnesRefused()
    {
        var company = await app.CompanyIdAsync();
        var token = await app.SignInAsync("documents", new Claim("CompanyAdmin", company));
        const string update = "mutation($i: DocumentGeneratorConfigInput!) { documentGenerationGeneratorConfigUpdate(input: $i) { generatorId } }";

        // Stores the receipt's settings as a JSON string in the configuration field.
        await app.GraphQLAsync(update, new { i = new { entityId = "Invoice", generatorId = "test-receipt", enabled = true, configuration = "{\"footer\":\"Thank you\"}" } }, token, company);
        // "none" names no generator, so this update must come back with errors.
        var unknown = await app.GraphQLAsync(update, new { i = new { entityId = "Invoice", generatorId = "none", enabled = true, configuration = "{}" } }, token, company);
        // Transaction "1" must also come back with errors.
        var missingInvoice = await app.GraphQLAsync(List, new { t = "1" }, token, company);

        using var scope = app.Services.CreateScope();
        // The settings are read back through the service with the same entity, generator id and
        // settings type as the key, then cast to ReceiptSettings.
        var stored = (ReceiptSettings)await scope.ServiceProvider.GetRequiredService<DocumentGeneratorConfigurationService>()
            .GetConfigurationValueAsync(new DocumentGeneratorConfigurationKey("Invoice", "test-receipt", typeof(ReceiptSettings)), typeof(ReceiptSettings), company);
        Assert.Equal("Thank you", stored.Footer);
        Assert.True(unknown.TryGetProperty("errors", out _));
        Assert.True(missingInvoice.TryGetProperty("errors", out _));
    }
}
