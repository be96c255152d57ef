/*
 * Checks that features stay off when no valid licence key is present. One test points the
 * Galaxy:Url setting at a local licence server for the test's duration and starts server
 * assignment. It waits until assignment is no longer pending, publishes GalaxyKeysReadyEvent, and
 * then expects no stored keys and a random feature to be off. The theory stores no key, an expired
 * key, or a key signed by the test itself, and expects IFeatureManager and FeatureService to
 * refuse the feature each time. Any stored key is removed afterwards.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using CalvaTra.API.Modules.Configuration.Features;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Modules.Configuration.Galaxy.Events;
using CalvaTra.Core.Modules.Configuration.Galaxy.Services;
using CalvaTra.Core.Modules.Configuration.Licensing.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using StandIns.Galaxy;
using LicenseKey = CalvaTra.Core.Configuration.Database.ApplicationModels.LicenseKey;

namespace CalvaTra.Tests.Licensing;

[Collection("app")]
public class LicensingTests(AppFixture app)
{
    [Fact]
    public async Task GalaxyRefusesTheServerSoNoKeyArrivesAndFeaturesStayOff()
    {
        // Port 0 lets the system pick a free port, so Urls.Single() below gives the address
        // actually bound.
        await using var galaxy = await GalaxyStandIn.StartAsync("http://127.0.0.1:0");
        var companyId = await app.CompanyIdAsync();
        var configuration = app.Services.GetRequiredService<IConfiguration>();
        var address = configuration["Galaxy:Url"];
        // The setting lives in the shared configuration, so the previous value is kept and
        // restored in finally for the other tests.
        configuration["Galaxy:Url"] = galaxy.Urls.Single() + "/graphql";
        using var scope = app.Services.CreateScope();
        var services = scope.ServiceProvider;
        try
        {
            // The server asks to be assigned; the licence server ends the key-request subscription.
            var galaxyService = services.GetRequiredService<GalaxyService>();
            await galaxyService.ServerAssignmentStart();
            // SpinUntil returns false if assignment is still pending after 15 seconds, which fails
            // the assert.
            Assert.True(SpinWait.SpinUntil(() => !galaxyService.IsAwaitingServerAssignment(), TimeSpan.FromSeconds(15)));

            // Keys ready, as the key-request subscription reports it: the keys are asked for and refused.
            await services.GetRequiredService<EventBus>().PublishAsync(new GalaxyKeysReadyEvent());

            // The licence server handed out no key, so the stored key list must be empty.
            Assert.Empty(await services.GetRequiredService<LicenseKeyService>().GetKeys());
            // A fresh random feature id that no stored key could grant.
            var feature = new Feature(Guid.NewGuid());
            Assert.False(await services.GetRequiredService<IFeatureManager>().IsEnabled(feature, companyId));
            Assert.False(await services.GetRequiredService<FeatureService>().HasFeature(feature.Id, companyId));
        }
        finally
        {
            configuration["Galaxy:Url"] = address;
        }
    }

    [Theory]
    [InlineData("none")]
    [InlineData("expired")]
    [InlineData("not signed by the licence server")]
    public async Task FeatureIsRefusedWithoutAValidLicenceKey(string key)
    {
        var companyId = await app.CompanyIdAsync();
        var feature = new Feature(Guid.NewGuid());
        using var scope = app.Services.CreateScope();
        var services = scope.ServiceProvider;
        var context = services.GetRequiredService<ApplicationDbContext>();
        // "none" stores nothing; the other cases store a key for this machine's id, added two days
        // ago, that expired a day ago for "expired" or expires in 30 days otherwise.
        var stored = key == "none" ? null : new LicenseKey
        {
            Id = Guid.NewGuid(),
            MachineId = services.GetRequiredService<MachineInfoService>().GetMachineIdPublic(),
            Key = KeyListing(feature),
            Added = DateTime.Now.AddDays(-2),
            Expiration = key == "expired" ? DateTime.Now.AddDays(-1) : DateTime.Now.AddDays(30),
            Updated = DateTime.Now
        };
        if (stored != null)
        {
            context.Keys.Add(stored);
            await context.SaveChangesAsync();
        }
        try
        {
            // Both the feature manager and the feature service must refuse, since each answers
            // whether the feature is on for the company.
            Assert.False(await services.GetRequiredService<IFeatureManager>().IsEnabled(feature, companyId));
            Assert.False(await services.GetRequiredService<FeatureService>().HasFeature(feature.Id, companyId));
        }
        finally
        {
            // Removes the stored key so later tests in the shared database do not see it.
            if (stored != null)
            {
                context.Keys.Remove(stored);
                await context.SaveChangesAsync();
            }
        }
    }

    /// <summary>
    /// A key in the licence format that grants the feature, signed with a key of the test's own.
    /// </summary>
    private static string KeyListing(Feature feature)
    {
        // The claims grant the feature through one random package. In the "expired" case the token
        // itself is still valid from two days ago to 30 days ahead, so only the stored Expiration
        // has passed.
        var package = Guid.NewGuid().ToString();
        var claims = new[]
        {
            new Claim("CalvaTra:Machine", "machine"), new Claim("CalvaTra:Id", Guid.NewGuid().ToString()),
            new Claim("CalvaTra:Packages", package), new Claim($"CalvaTra:Package:{package}:Features", feature.Id.ToString()),
            new Claim("CalvaTra:Owner", Guid.NewGuid().ToString()), new Claim("CalvaTra:ServerId", Guid.NewGuid().ToString())
        };
        // The P-256 signing key is created fresh here, so the signature does not come from the
        // licence server's key.
        var signing = new SigningCredentials(new ECDsaSecurityKey(ECDsa.Create(ECCurve.NamedCurves.nistP256)), SecurityAlgorithms.EcdsaSha256);
        return new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken("galaxy", "calvatra", claims, DateTime.UtcNow.AddDays(-2), DateTime.UtcNow.AddDays(30), signing));
    }
}
