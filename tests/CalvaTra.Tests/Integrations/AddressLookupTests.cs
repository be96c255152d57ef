using System.Text.Json;
using CalvaTra.API.AddressLookup;
using CalvaTra.DataModels.Addresses.Lookup;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Integrations.AddressLookup.Generic;
using CalvaTra.Integrations.AddressLookup.Google;
using CalvaTra.Integrations.AddressLookup.Here;
using CalvaTra.Integrations.AddressLookup.Melissa;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using StandIns;
using ParsedAddress = CalvaTra.DataModels.Addresses.Address;

namespace CalvaTra.Tests.Integrations;

/// <summary>
/// Tests in one xUnit collection run one at a time, so an integration enabled here is never visible
/// to another test that is running at the same moment.
/// </summary>
[Collection("app")]
public class AddressLookupTests(AppFixture app)
{
    /// <summary>
    /// A fresh address is built on each read, so no test can alter the instance another test uses.
    /// </summary>
    private static ParsedAddress Parsed => new()
    {
        Line1 = "12 Main St",
        ZipCode = new ZipCode { Id = "62704", City = "Springfield", State = "IL", Country = "US" }
    };

    [Fact]
    public async Task GenericLookupIsUsedWhileNoneIsEnabled()
    {
        // No integration is enabled in this test, and the others disable theirs on disposal, so
        // the resolved service must be the generic one.
        await using var scope = app.CompanyScope(await app.CompanyIdAsync());
        var lookup = scope.ServiceProvider.GetRequiredService<IAddressLookupService>();

        var address = await lookup.GetLocationAsync(parsed: Parsed);

        Assert.IsType<GenericAddressLookupService>(lookup);
        // The generic service is expected to split Line1 "12 Main St" into the house number "12"
        // and the street "Main St".
        Assert.Equal("12", address.HouseNumber);
        Assert.Equal("Main St", address.Street);
        Assert.Equal("62704", address.PostalCode.Code);
    }

    public static TheoryData<string, object, string, AddressLookupOptions> Providers => new()
    {
        { "google", new GoogleAddressLookupConfig { ApiKey = "google-key" }, "maps.googleapis.com", AddressLookupOptions.Google },
        { "here", new HereAddressLookupConfig { ApiKey = "here-key" }, "discover.search.hereapi.com", AddressLookupOptions.Here },
        { "melissa", new MelissaAddressLookupConfig { ApiKey = "melissa-key" }, "www.melissa.com", AddressLookupOptions.Melissa }
    };

    [Theory]
    [MemberData(nameof(Providers))]
    public async Task EnabledProviderGeocodesTheAddress(string integrationId, object configuration, string host, AddressLookupOptions provider)
    {
        var companyId = await app.CompanyIdAsync();
        Action<IEndpointRouteBuilder> map = integrationId switch
        {
            "google" => new GoogleGeocodingStandIn().Map,
            "here" => new HereStandIn().Map,
            _ => new MelissaStandIn().Map
        };
        var (_, server) = await app.StartStandInAsync(map, host);
        await using var __ = server;
        await using var ___ = await app.EnableIntegrationAsync(companyId, "address_lookup", integrationId, configuration);

        await using var scope = app.CompanyScope(companyId);
        var address = await scope.ServiceProvider.GetRequiredService<IAddressLookupService>().GetLocationAsync(parsed: Parsed);

        Assert.Equal(provider, address.VerificationProvider);
        Assert.Equal(("12", "Main St", "62704"), (address.HouseNumber, address.Street, address.PostalCode.Code));
        Assert.Equal("Springfield", address.PostalCode.City);
        Assert.InRange(address.Latitude ?? 0, 25, 49);
        Assert.InRange(address.Longitude ?? 0, -124, -67);
        Assert.False(string.IsNullOrEmpty(address.VerificationId));
    }

    [Fact]
    public async Task GoogleLookupWithoutApiKeyFails()
    {
        var companyId = await app.CompanyIdAsync();
        var (_, server) = await app.StartStandInAsync(new GoogleGeocodingStandIn().Map, "maps.googleapis.com");
        await using var _ = server;
        // The configuration leaves ApiKey unset.
        await using var __ = await app.EnableIntegrationAsync(companyId, "address_lookup", "google", new GoogleAddressLookupConfig());

        await using var scope = app.CompanyScope(companyId);
        // ThrowsAsync matches the exact type, so a subclass of Exception would fail the test.
        var error = await Assert.ThrowsAsync<Exception>(() => scope.ServiceProvider.GetRequiredService<IAddressLookupService>().GetLocationAsync("12 Main St, Springfield, IL 62704"));

        Assert.Equal("Google address search did not return any results.", error.Message);
    }

    [Fact]
    public async Task HereUsageQueryCountsTheGeocodingRequests()
    {
        var companyId = await app.CompanyIdAsync();
        var (_, server) = await app.StartStandInAsync(new HereStandIn().Map, "discover.search.hereapi.com", "account.api.here.com", "usage.bam.api.here.com");
        await using var _ = server;
        // Both blocks close before the GraphQL query, so usage is read after the integration has
        // been disabled again.
        await using (await app.EnableIntegrationAsync(companyId, "address_lookup", "here", new HereAddressLookupConfig { ApiKey = "here-key" }))
        await using (var scope = app.CompanyScope(companyId))
        {
            var lookup = scope.ServiceProvider.GetRequiredService<IAddressLookupService>();
            await lookup.GetLocationAsync("12 Main St, Springfield, IL 62704");
            await lookup.GetLocationAsync("7 Elm Ave, Peoria, IL 61602");
        }

        var result = await app.GraphQLAsync("query($c: String!) { hereMapsUsage(companyId: $c) { total items { realmId usageValue } } }", new { c = companyId });

        var item = result.GetProperty("data").GetProperty("hereMapsUsage").GetProperty("items")[0];
        Assert.Equal("organization-id", item.GetProperty("realmId").GetString());
        // Two GetLocationAsync calls were made, so the usage value must be 2.
        Assert.Equal(2, item.GetProperty("usageValue").GetDouble());
    }
}
