using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.Companies.Models;
using CalvaTra.Core.Modules.Configuration.Companies.Services;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests;

/// <summary>
/// The program's own host, built by Program.cs against the PostgreSQL that .ci/run starts, with
/// the helpers the tests share: users, sign-in, a company, GraphQL requests.
/// </summary>
public class AppFixture : WebApplicationFactory<Program>
{
    public const string Password = "Test-passw0rd";

    private readonly SemaphoreSlim companyGate = new(1, 1);
    private string companyId;
    private string companyDatabase;

    /// <summary>
    /// A user with the given stored claims; the name is unique per call.
    /// </summary>
    public async Task<User> CreateUserAsync(string prefix, params Claim[] claims)
    {
        using var scope = Services.CreateScope();
        var userManager = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
        var user = new User { UserName = $"{prefix}-{Guid.NewGuid():N}", Email = $"{prefix}@example.com" };
        var result = await userManager.CreateAsync(user, Password);
        Assert.True(result.Succeeded, string.Join(", ", result.Errors.Select(e => e.Description)));
        foreach (var claim in claims)
        {
            await userManager.AddClaimAsync(user, claim);
        }
        return user;
    }

    /// <summary>
    /// Signs in through the signin mutation and returns the bearer token.
    /// </summary>
    public async Task<string> SignInAsync(User user)
    {
        var result = await GraphQLAsync("mutation($u: String!, $p: String!) { signin(username: $u, password: $p) { success jwt message } }",
            new { u = user.UserName, p = Password });
        var signin = result.GetProperty("data").GetProperty("signin");
        Assert.True(signin.GetProperty("success").GetBoolean(), signin.GetProperty("message").GetString());
        return signin.GetProperty("jwt").GetString();
    }

    public async Task<string> SignInAsync(string prefix, params Claim[] claims) => await SignInAsync(await CreateUserAsync(prefix, claims));

    /// <summary>
    /// The test company, created once per run through the path the company-add job runs: a row
    /// in the application database and a company database migrated to the newest migration.
    /// </summary>
    public async Task<string> CompanyIdAsync()
    {
        await companyGate.WaitAsync();
        try
        {
            if (companyId == null)
            {
                using var scope = Services.CreateScope();
                var configuration = scope.ServiceProvider.GetRequiredService<IConfiguration>();
                var connection = new PostgresConnectionInfo(configuration.GetConnectionString("DefaultConnection"))
                {
                    Database = $"calvatra_test_{Guid.NewGuid():N}"
                };
                var id = Guid.NewGuid().ToString();
                await scope.ServiceProvider.GetRequiredService<CompaniesService>()
                    .AddExecute(id, new CompanyNames { Name = "Test Company", ShortName = "Test", Initials = "TC" }, null, connection, null, 1);
                companyId = id;
                companyDatabase = connection.Database;
            }
            return companyId;
        }
        finally
        {
            companyGate.Release();
        }
    }

    /// <summary>
    /// Removes the test company and drops its database when the run ends.
    /// </summary>
    public override async ValueTask DisposeAsync()
    {
        if (companyDatabase != null)
        {
            using (var scope = Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                context.Companies.RemoveRange(context.Companies.Where(c => c.Id == companyId));
                await context.SaveChangesAsync();
            }
            var configuration = Services.GetRequiredService<IConfiguration>();
            await using var connection = new Npgsql.NpgsqlConnection(configuration.GetConnectionString("DefaultConnection"));
            await connection.OpenAsync();
            await using var command = new Npgsql.NpgsqlCommand($"DROP DATABASE IF EXISTS \"{companyDatabase}\" WITH (FORCE)", connection);
            await command.ExecuteNonQueryAsync();
        }
        await base.DisposeAsync();
    }

    /// <summary>
    /// Posts a GraphQL request, with the bearer token and company cookie when given.
    /// </summary>
    public async Task<JsonElement> GraphQLAsync(string query, object variables = null, string token = null, string company = null)
    {
        var client = CreateClient();
        using var request = new HttpRequestMessage(HttpMethod.Post, "/graphql") { Content = JsonContent.Create(new { query, variables }) };
        if (token != null)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
        if (company != null)
        {
            request.Headers.Add("Cookie", $"CompanyId={company}");
        }
        var response = await client.SendAsync(request);
        return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFixture>
{
}
