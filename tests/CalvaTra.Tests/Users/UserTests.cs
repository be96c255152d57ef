/*
 * Integration tests for user authorization, dashboards and short links, each working on the
 * fixture's test company through ICompanyDbContextFactory or scoped services. The first stores a
 * user group that grants CompanyAdmin. It checks that a signed-in member can query the company and
 * that the policies cache reports the grant. The second links one of two dashboards to the user's
 * group and checks that three DashboardService lookups return only that one. The third creates a
 * short link and reads it back.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Dashboards.Services;
using CalvaTra.Core.Modules.Configuration.ShortLinks;
using CalvaTra.Core.Modules.Configuration.Users.Authorization.Services;
using CalvaTra.DataModels.Dashboards;
using CalvaTra.DataModels.Users;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Users;

[Collection("app")]
public class UserTests(AppFixture app)
{
    [Fact]
    public async Task PolicyGrantedInTheCompanyDatabaseAdmitsTheUser()
    {
        var companyId = await app.CompanyIdAsync();
        var user = await app.CreateUserAsync("grouped");
        using (var scope = app.Services.CreateScope())
        {
            await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(companyId);
            // The policy comes from the group stored in the company database; sign-in below adds
            // no extra claims.
            context.UserGroups.Add(new UserGroup { Id = Guid.NewGuid().ToString(), Members = new[] { user.Id }, Policies = new[] { "CompanyAdmin" } });
            await context.SaveChangesAsync();
        }
        var token = await app.SignInAsync(user);

        var result = await app.GraphQLAsync("query($id: String!) { company(id: $id) { id } companies { id } }", new { id = companyId }, token, companyId);

        Assert.Equal(companyId, result.GetProperty("data").GetProperty("company").GetProperty("id").GetString());
        Assert.Contains(result.GetProperty("data").GetProperty("companies").EnumerateArray(), c => c.GetProperty("id").GetString() == companyId);
        // The cache must list CompanyAdmin for this user in this company after the query.
        Assert.Contains(app.Services.GetRequiredService<UserAuthorizationPoliciesCache>().GetUserPoliciesForCompany(user.Id, companyId), p => p.PolicyId == "CompanyAdmin");
    }

    [Fact]
    public async Task DashboardsOfAGroupAreThoseLinkedToTheUsersGroups()
    {
        var companyId = await app.CompanyIdAsync();
        var user = await app.CreateUserAsync("viewer");
        // The group grants no policies, so only the dashboard link decides what the user sees.
        var group = new UserGroup { Id = Guid.NewGuid().ToString(), Members = new[] { user.Id }, Policies = Array.Empty<string>() };
        var dashboardGroup = Guid.NewGuid().ToString();
        var linked = new Dashboard { Id = Guid.NewGuid().ToString(), GroupId = dashboardGroup };
        using var scope = app.Services.CreateScope();
        await using (var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(companyId))
        {
            context.UserGroups.Add(group);
            // Both dashboards share one dashboard group, but only the first is linked to the
            // user's group; the unlinked one must be filtered out.
            context.Dashboards.AddRange(linked, new Dashboard { Id = Guid.NewGuid().ToString(), GroupId = dashboardGroup });
            context.DashboardUserGroups.Add(new DashboardUserGroup { DashboardId = linked.Id, UserGroupId = group.Id });
            await context.SaveChangesAsync();
        }
        // The scoped session gets the company id before DashboardService is resolved from the same
        // scope, and the test relies on the service reading that company.
        scope.ServiceProvider.GetRequiredService<CalvaTra.Core.Configuration.Session.IABCConfigurableSession>().CompanyId = companyId;
        var dashboards = scope.ServiceProvider.GetRequiredService<DashboardService>();

        Assert.Equal(new[] { linked.Id }, (await dashboards.GetAllowedDashboards(user.Id, dashboardGroup)).Select(d => d.Id));
        // The only allowed dashboard must also be the default one.
        Assert.Equal(linked.Id, await dashboards.GetDefaultDashboardId(dashboardGroup, user.Id));
        Assert.Equal(new[] { linked.Id }, (await dashboards.GetDashboardsForUserGroup(group.Id, companyId)).Select(d => d.Id));
    }

    [Fact]
    public async Task ShortLinkKeepsPathAndQuery()
    {
        var companyId = await app.CompanyIdAsync();
        using var scope = app.Services.CreateScope();
        var links = scope.ServiceProvider.GetRequiredService<ShortLinksService>();

        var url = await links.CreateAsync("/reports/viewer?id=aging", companyId);
        // Removing the /s/ prefix leaves the token that serves as the link's id.
        var link = await links.GetByIdAsync(url["/s/".Length..]);

        // The tripled braces produce a literal quantifier, so a TokenLength of 8 gives the pattern
        // ^/s/[0-9A-Za-z]{8}$.
        Assert.Matches($"^/s/[0-9A-Za-z]{{{ShortLinksService.TokenLength}}}$", url);
        // The stored link keeps the path and the query apart, with the query keeping its leading
        // question mark.
        Assert.Equal(("/reports/viewer", "?id=aging", companyId), (link.Path, link.Query, link.CompanyId));
    }
}
