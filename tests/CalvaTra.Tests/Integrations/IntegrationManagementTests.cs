/*
 * Drives integration administration through GraphQL as a company administrator, covering a Jira
 * environment's life cycle and the single-choice rule of the address_lookup feature. AdminAsync
 * signs in once and returns a function bound to that token and company. Each step then passes only
 * a query and its variables.
 */
using System.Security.Claims;
using System.Text.Json;

namespace CalvaTra.Tests.Integrations;

[Collection("app")]
public class IntegrationManagementTests(AppFixture app)
{
    private async Task<Func<string, object, Task<JsonElement>>> AdminAsync()
    {
        var company = await app.CompanyIdAsync();
        var token = await app.SignInAsync("integrations", new Claim("CompanyAdmin", company));
        return (query, variables) => app.GraphQLAsync(query, variables, token, company);
    }

    /// <summary>
    /// Enables or disables one integration of a feature; both tests use it to turn an integration
    /// on and then back off.
    /// </summary>
    private const string Toggle = "mutation($f: String!, $i: String!, $e: Boolean!) { featureToggleIntegration(featureId: $f, integrationId: $i, enabled: $e) { id } }";

    [Fact]
    public async Task AdministratorConfiguresAnIntegrationInItsOwnEnvironment()
    {
        var graphQL = await AdminAsync();
        // This anonymous object is reused as the variables for every call that takes only f and i.
        var ids = new { f = "tasks", i = "jira" };
        await graphQL(Toggle, new { ids.f, ids.i, e = true });

        // The environment is added as "Staging", and its id comes back as "staging", which the
        // later calls use.
        var added = (await graphQL("mutation($f: String!, $i: String!) { addIntegrationEnvironment(featureId: $f, integrationId: $i, environment: \"Staging\") { id name } }", ids))
            .GetProperty("data").GetProperty("addIntegrationEnvironment");
        // The configuration is sent as a JSON string holding api_key.
        await graphQL("mutation($f: String!, $i: String!) { integrationUpdate(featureId: $f, integrationId: $i, environment: \"staging\", config: \"{\\\"api_key\\\":\\\"staging-key\\\"}\") { id } }", ids);
        var switched = (await graphQL("mutation($f: String!, $i: String!) { switchIntegrationEnvironment(featureId: $f, integrationId: $i, environment: \"staging\") { defaultEnvironment isEnabled } }", ids))
            .GetProperty("data").GetProperty("switchIntegrationEnvironment");
        var integration = (await graphQL("query($f: String!, $i: String!) { integration(featureId: $f, integrationId: $i) { isEnabled isConfigured fields { field value } } }", ids))
            .GetProperty("data").GetProperty("integration");
        // Removing the environment while it is the default is expected to return errors. Only
        // after switching back to default does the removal go through.
        var removeEnabled = await graphQL("mutation($f: String!, $i: String!) { removeIntegrationEnvironment(featureId: $f, integrationId: $i, environment: \"staging\") { id } }", ids);
        await graphQL("mutation($f: String!, $i: String!) { switchIntegrationEnvironment(featureId: $f, integrationId: $i, environment: \"default\") { id } }", ids);
        await graphQL("mutation($f: String!, $i: String!) { removeIntegrationEnvironment(featureId: $f, integrationId: $i, environment: \"staging\") { id } }", ids);
        var environments = (await graphQL("query($f: String!, $i: String!) { integrationEnvironments(featureId: $f, integrationId: $i) { id } }", ids))
            .GetProperty("data").GetProperty("integrationEnvironments").EnumerateArray().Select(e => e.GetProperty("id").GetString());
        // The integration is disabled before any assertion runs, so a failing check does not leave
        // it enabled.
        await graphQL(Toggle, new { ids.f, ids.i, e = false });

        Assert.Equal("staging", added.GetProperty("id").GetString());
        Assert.Equal("staging", switched.GetProperty("defaultEnvironment").GetString());
        Assert.True(switched.GetProperty("isEnabled").GetBoolean());
        Assert.True(integration.GetProperty("isConfigured").GetBoolean());
        Assert.Equal("staging-key", integration.GetProperty("fields").EnumerateArray().Single(f => f.GetProperty("field").GetString() == "api_key").GetProperty("value").GetString());
        Assert.True(removeEnabled.TryGetProperty("errors", out _));
        // Only the default environment remains after the removal.
        Assert.Equal(new[] { "default" }, environments);
    }

    [Fact]
    public async Task EnablingAnotherIntegrationOfASingleChoiceFeatureReplacesTheFirst()
    {
        var graphQL = await AdminAsync();
        const string features = "{ features { id integrations { id isEnabled } } }";
        // Maps each integration of address_lookup to whether it is enabled.
        Dictionary<string, bool> Enabled(JsonElement result) => result.GetProperty("data").GetProperty("features").EnumerateArray()
            .Single(f => f.GetProperty("id").GetString() == "address_lookup").GetProperty("integrations").EnumerateArray()
            .ToDictionary(i => i.GetProperty("id").GetString(), i => i.GetProperty("isEnabled").GetBoolean());

        await graphQL(Toggle, new { f = "address_lookup", i = "here", e = true });
        // Enabling melissa after here is expected to leave melissa as the only enabled
        // integration.
        await graphQL(Toggle, new { f = "address_lookup", i = "melissa", e = true });
        var replaced = Enabled(await graphQL(features, null));
        await graphQL(Toggle, new { f = "address_lookup", i = "melissa", e = false });
        var none = Enabled(await graphQL(features, null));

        Assert.Equal(new[] { "melissa" }, replaced.Where(i => i.Value).Select(i => i.Key));
        // Once melissa is disabled, generic is the one reported as enabled.
        Assert.Equal(new[] { "generic" }, none.Where(i => i.Value).Select(i => i.Key));
    }
}
