/*
 * Sends Jira-style webhook payloads to the /Jira endpoint and checks the job stored under the
 * issue key. Each test enables the Jira tasks integration with an API key and disposes the result
 * at the end to disable it again. Company and key travel in the request headers, and the job is
 * read back through IJobsService in a company scope.
 */
using System.Net;
using System.Net.Http.Json;
using CalvaTra.API.Modules.Jobs.Services;
using CalvaTra.Integrations.Tasks.Jira;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Integrations;

[Collection("app")]
public class JiraTests(AppFixture app)
{
    /// <summary>
    /// Builds a webhook body. The summary becomes the job name, the reporter's display name the
    /// contact person, and the agent link under customfield_10010 the fifth job description.
    /// </summary>
    private static object Issue(string key, string summary, string status) => new
    {
        timestamp = 1700000000000,
        issue = new
        {
            key,
            fields = new
            {
                summary,
                status = new { name = status },
                reporter = new { displayName = "Ann Buyer", emailAddress = $"{key}@example.com" },
                customfield_10010 = new { _links = new { agent = $"https://jira.example/agent/{key}" } }
            }
        }
    };

    private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string companyId, string apiKey, object body)
    {
        using var request = new HttpRequestMessage(method, "/Jira") { Content = JsonContent.Create(body) };
        // The company is chosen by a CompanyId cookie, and the key goes in the apiKey header.
        request.Headers.Add("Cookie", $"CompanyId={companyId}");
        request.Headers.Add("apiKey", apiKey);
        return await app.CreateClient().SendAsync(request);
    }

    private async Task<CalvaTra.DataModels.Jobs.Job> JobAsync(string companyId, string key)
    {
        await using var scope = app.CompanyScope(companyId);
        // Returns null when no job has the key.
        return (await scope.ServiceProvider.GetRequiredService<IJobsService>().GetById(key))?.Data;
    }

    [Fact]
    public async Task JiraWebhookCreatesUpdatesAndMarksDeletedJobs()
    {
        var companyId = await app.CompanyIdAsync();
        // A random issue key makes each run create a new job.
        var key = $"SUP-{Random.Shared.Next(100000)}";
        await using var _ = await app.EnableIntegrationAsync(companyId, "tasks", "jira", new JiraConfig { ApiKey = "jira-key" });

        Assert.Equal(HttpStatusCode.OK, (await SendAsync(HttpMethod.Post, companyId, "jira-key", Issue(key, "Printer jams", "In Progress"))).StatusCode);
        var created = await JobAsync(companyId, key);
        Assert.Equal("Printer jams", created.Name);
        Assert.Equal("Ann Buyer", created.ContactPerson);
        Assert.Equal($"https://jira.example/agent/{key}", created.JobDescription5);
        // The job has no end date while the issue is In Progress.
        Assert.Null(created.EndDate);

        Assert.Equal(HttpStatusCode.OK, (await SendAsync(HttpMethod.Post, companyId, "jira-key", Issue(key, "Printer jams daily", "Done"))).StatusCode);
        var done = await JobAsync(companyId, key);
        Assert.Equal("Printer jams daily", done.Name);
        // A Done status sets the end date to today, and the new summary replaces the job name.
        Assert.Equal(DateTime.Now.Date, done.EndDate);

        Assert.Equal(HttpStatusCode.OK, (await SendAsync(HttpMethod.Delete, companyId, "jira-key", Issue(key, "Printer jams daily", "Done"))).StatusCode);
        // A DELETE request keeps the job but puts a prefix on its name.
        Assert.Equal("DELETED IN JIRA - Printer jams daily", (await JobAsync(companyId, key)).Name);
    }

    [Theory]
    [InlineData("wrong-key")]
    [InlineData("")]
    public async Task JiraWebhookWithAWrongKeyIsRefused(string apiKey)
    {
        var companyId = await app.CompanyIdAsync();
        var key = $"SUP-{Random.Shared.Next(100000)}";
        await using var _ = await app.EnableIntegrationAsync(companyId, "tasks", "jira", new JiraConfig { ApiKey = "jira-key" });

        var response = await SendAsync(HttpMethod.Post, companyId, apiKey, Issue(key, "Printer jams", "To Do"));

        // A wrong or empty key ends in status 500 with the exception name in the body, and no job
        // is created.
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Contains(nameof(InvalidApiKeyException), await response.Content.ReadAsStringAsync());
        Assert.Null(await JobAsync(companyId, key));
    }
}
