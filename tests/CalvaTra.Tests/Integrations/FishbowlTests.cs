/*
 * Checks that enabling the Fishbowl events integration for a company registers FishbowlService as
 * its only event handler and makes its configuration resolvable. A new company scope is opened
 * after enabling so the handlers are resolved again, and disposing the enable result at the end
 * disables the integration.
 */
using CalvaTra.API.Events;
using CalvaTra.Integrations.Events.Fishbowl;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Integrations;

[Collection("app")]
public class FishbowlTests(AppFixture app)
{
    [Fact]
    public async Task EnabledFishbowlIsAmongTheEventHandlers()
    {
        var companyId = await app.CompanyIdAsync();
        await using (var scope = app.CompanyScope(companyId))
        {
            Assert.Empty(scope.ServiceProvider.GetRequiredService<IEnumerable<IEventHandlerService>>());
        }

        await using var _ = await app.EnableIntegrationAsync(companyId, "events", "fishbowl", new FishbowlConfig { Server = "fishbowl.local", WebPort = 28192, PushItems = true });
        await using (var scope = app.CompanyScope(companyId))
        {
            Assert.IsType<FishbowlService>(Assert.Single(scope.ServiceProvider.GetRequiredService<IEnumerable<IEventHandlerService>>()));
            Assert.Equal("fishbowl.local", scope.ServiceProvider.GetRequiredService<FishbowlConfig>().Server);
        }
    }
}
