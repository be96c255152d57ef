/*
 * Checks services that take their settings from an enabled integration: the map service's API key
 * and the Cloud9 virtual terminal URL. Each test enables the integration for its company, then
 * resolves the service in a new company scope.
 */
using CalvaTra.API.Mapping;
using CalvaTra.API.PaymentProcessing;
using CalvaTra.Integrations.Mapping.GoogleMaps;
using CalvaTra.Integrations.PaymentProcessing.Cloud9;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Integrations;

[Collection("app")]
public class MappingAndPaymentTests(AppFixture app)
{
    [Fact]
    public async Task MapsApiKeyComesFromTheEnabledMapService()
    {
        var companyId = await app.CompanyIdAsync();
        await using (var scope = app.CompanyScope(companyId))
        {
            // With no mapping integration enabled, the key is null.
            Assert.Null(scope.ServiceProvider.GetRequiredService<IMapService>().GetApiKey());
        }

        await using var _ = await app.EnableIntegrationAsync(companyId, "mapping", "google", new GoogleMapsConfig { ApiKey = "maps-key" });
        await using (var scope = app.CompanyScope(companyId))
        {
            Assert.Equal("maps-key", scope.ServiceProvider.GetRequiredService<IMapService>().GetApiKey());
        }
    }

    [Fact]
    public async Task Cloud9GivesASignedVirtualTerminalUrl()
    {
        var companyId = await app.CompanyIdAsync();
        await using var _ = await app.EnableIntegrationAsync(companyId, "payment_processing", "cloud9",
            new Cloud9VirtualTerminalConfig { GMID = "merchant", GTID = "GT42", GMPW = "pw", VirtualTerminalDomain = "https://vterm.example/" });

        await using var scope = app.CompanyScope(companyId);
        var processor = scope.ServiceProvider.GetRequiredService<IVTermPaymentProcessorService>();
        // An amount of 12.5 becomes MainAmt=1250, the amount times 100. The domain's trailing
        // slash is not doubled before VPayment.
        var url = processor.Url("INV-7", 12.5m);

        Assert.Equal("cloud9", processor.ProcessorId());
        Assert.StartsWith("https://vterm.example/VPayment?TransType=Sale&MainAmt=1250&WebGMID=", url);
        Assert.Contains("&InvoiceNum=INV-7&Seed=", url);
        // The values between these fixed pieces are not checked.
        Assert.EndsWith("&GTID=GT42&CallbackVersion=2.0", url);
    }

    [Fact]
    public async Task UnconfiguredCloud9GivesNoUrl()
    {
        var companyId = await app.CompanyIdAsync();
        await using var _ = await app.EnableIntegrationAsync(companyId, "payment_processing", "cloud9", new Cloud9VirtualTerminalConfig());

        await using var scope = app.CompanyScope(companyId);

        // With an empty configuration, the URL is an empty string.
        Assert.Equal("", scope.ServiceProvider.GetRequiredService<IVTermPaymentProcessorService>().Url("INV-7", 12.5m));
    }
}
