/*
 * Tests reports at three points: the GraphQL catalogue an administrator keeps, resolving a stored
 * custom report for printing, and the Reports authorization policy. Uploads go as GraphQL
 * multipart requests with a company administrator's bearer token and the company cookie. The
 * uploaded definition names its own SQL data source and an external stylesheet, so the resolution
 * test can see the connection and provider swapped and a stylesheet loaded. The rule test writes
 * reports, a category, a group and rules straight into the company database and asks the
 * authorization service about each user.
 */
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using CalvaTra.Authorization.Contexts;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Reports;
using CalvaTra.DataModels.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Telerik.Reporting;
using Telerik.Reporting.Services;
using Report = CalvaTra.DataModels.Reports.Report;

namespace CalvaTra.Tests.Reports;

[Collection("app")]
public class ReportTests(AppFixture app)
{
    /// <summary>
    /// The connection string and provider here are ones resolution is expected to replace; the
    /// report's Name is what the upload returns as its name.
    /// </summary>
    private const string Definition = """
        <Report Name="Customer List" xmlns="http://schemas.telerik.com/reporting/2023/1.0">
          <DataSources>
            <SqlDataSource Name="customers" ConnectionString="elsewhere" ProviderName="System.Data.SqlClient" SelectCommand="select * from customer" />
          </DataSources>
          <Items>
            <DetailSection Name="detail">
              <Items>
                <Table Name="customerTable" DataSourceName="customers" />
              </Items>
            </DetailSection>
          </Items>
          <ExternalStyleSheets>
            <ExternalStyleSheet Path="Standard.xml" />
          </ExternalStyleSheets>
        </Report>
        """;

    private async Task<(string Company, string Token)> AdminAsync()
    {
        var company = await app.CompanyIdAsync();
        // The user "reports" is signed in with a CompanyAdmin claim for this company, and the
        // returned token is sent as a bearer token.
        return (company, await app.SignInAsync("reports", new Claim("CompanyAdmin", company)));
    }

    /// <summary>
    /// Posts a mutation with one file as a GraphQL multipart request; the file is variable $file.
    /// </summary>
    private async Task<JsonElement> UploadAsync(string mutation, string fileName, string content, string token, string company)
    {
        using var form = new MultipartFormDataContent
        {
            { new StringContent(JsonSerializer.Serialize(new { query = mutation, variables = new { file = (string)null } })), "operations" },
            { new StringContent("""{ "0": ["variables.file"] }"""), "map" },
            { new ByteArrayContent(Encoding.UTF8.GetBytes(content)), "0", fileName }
        };
        using var request = new HttpRequestMessage(HttpMethod.Post, "/graphql") { Content = form };
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        request.Headers.Add("Cookie", $"CompanyId={company}");
        // Marks the multipart post as a deliberate GraphQL request, which servers commonly require
        // before accepting uploads.
        request.Headers.Add("GraphQL-Preflight", "1");
        var response = await app.CreateClient().SendAsync(request);
        // The status isn't checked; an error shows up when the caller looks for the data field.
        return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
    }

    private async Task<string> UploadReportAsync(string token, string company)
    {
        // The file name without .trdx becomes the report id, and the GUID keeps it unique.
        var id = $"CustomerList{Guid.NewGuid():N}";
        var uploaded = await UploadAsync("mutation($file: Upload!) { reportUpload(file: $file, isCustom: true) { id name } }", id + ".trdx", Definition, token, company);
        Assert.Equal("Customer List", uploaded.GetProperty("data").GetProperty("reportUpload").GetProperty("name").GetString());
        return id;
    }

    [Fact]
    public async Task AdministratorKeepsTheReportCatalogue()
    {
        var (company, token) = await AdminAsync();
        var category = (await app.GraphQLAsync("mutation { reportCategoryAdd(name: \"Customers\", notes: \"\", isCustom: true, parentPolicyId: \"Reports\") { id } }", token: token, company: company))
            .GetProperty("data").GetProperty("reportCategoryAdd").GetProperty("id").GetString();
        var id = await UploadReportAsync(token, company);

        // The update renames the report and sets its category links to one link, to the new
        // category.
        var updated = (await app.GraphQLAsync("mutation($id: String!, $r: ReportInput!) { reportUpdate(id: $id, isCustom: true, report: $r) { name cramId categoryLinks { categoryId } } }",
            new { id, r = new { id, name = "Customers by name", notes = "", cramId = "3-77", isCustom = true, printChannelId = 1, defaultParameters = "sort=name",
                categoryLinks = new[] { new { reportId = id, categoryId = category, isCustom = true, reportIsCustom = true } } } }, token, company))
            .GetProperty("data").GetProperty("reportUpdate");
        var deleted = await app.GraphQLAsync("mutation($id: String!) { reportDelete(id: $id) { success } }", new { id }, token, company);
        // Deleting the same id again reports success false, since the report is already gone.
        var deletedAgain = await app.GraphQLAsync("mutation($id: String!) { reportDelete(id: $id) { success } }", new { id }, token, company);

        Assert.Equal("Customers by name", updated.GetProperty("name").GetString());
        Assert.Equal(category, updated.GetProperty("categoryLinks")[0].GetProperty("categoryId").GetString());
        Assert.True(deleted.GetProperty("data").GetProperty("reportDelete").GetProperty("success").GetBoolean());
        Assert.False(deletedAgain.GetProperty("data").GetProperty("reportDelete").GetProperty("success").GetBoolean());
    }

    [Fact]
    public async Task ReportResolvesWithTheCompanyConnectionAndStylesheet()
    {
        var (company, token) = await AdminAsync();
        var id = await UploadReportAsync(token, company);
        var stylesheet = (await UploadAsync("mutation($file: Upload!) { reportStylesheetUpload(file: $file, isCustom: true) { id } }", $"Styles{Guid.NewGuid():N}.xml", "<StyleSheet />", token, company))
            .GetProperty("data").GetProperty("reportStylesheetUpload").GetProperty("id").GetString();
        await app.GraphQLAsync("mutation($s: String!) { companyStylesheetPreferenceUpdate(stylesheetId: $s) { stylesheetId } }", new { s = stylesheet }, token, company);

        using var scope = app.Services.CreateScope();
        // Resolution runs outside a request, so a made-up HttpContext with the company cookie is
        // put in the accessor for the resolver to find the company.
        var context = new DefaultHttpContext();
        context.Request.Headers.Cookie = $"CompanyId={company}";
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
        // Custom reports are resolved by "custom." followed by their id.
        var source = (InstanceReportSource)scope.ServiceProvider.GetRequiredService<IReportServiceConfiguration>().ReportSourceResolver
            .Resolve("custom." + id, OperationOrigin.GenerateReportDocument, new Dictionary<string, object>());

        var report = (Telerik.Reporting.Report)source.ReportDocument;
        // The first item is the detail section and its first item the table, whose data source is
        // the report's SqlDataSource.
        var dataSource = (SqlDataSource)((DataItem)report.Items[0].Items[0]).DataSource;
        Assert.Equal(app.Services.GetRequiredService<IConfiguration>().GetConnectionString(company), dataSource.ConnectionString);
        Assert.Equal("Npgsql", dataSource.ProviderName);
        // The document name is the report's name, " - ", then the company's name.
        Assert.Equal("Customer List - Test Company", report.DocumentName);
        // The single stylesheet reference arrives with its content loaded as a stream.
        Assert.NotNull(Assert.Single(report.ExternalStyleSheets).Stream);
    }

    [Fact]
    public async Task ReportRunsOnlyForUsersItsRulesGrant()
    {
        var company = await app.CompanyIdAsync();
        var member = await app.CreateUserAsync("report-member");
        var outsider = await app.CreateUserAsync("report-outsider");
        string reportId = $"Aging{Guid.NewGuid():N}", linkedId = $"Ledger{Guid.NewGuid():N}", categoryId = Guid.NewGuid().ToString(), groupId = Guid.NewGuid().ToString();
        using var scope = app.Services.CreateScope();
        await using (var db = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company))
        {
            // The member's group is granted the first report directly and the second through its
            // category; the outsider is in no group.
            db.AddRange(new Report { Id = reportId, Name = "Aging" }, new Report { Id = linkedId, Name = "Ledger" }, new Category { Id = categoryId, Name = "Finance" },
                new ReportCategory { ReportId = linkedId, CategoryId = categoryId },
                new UserGroup { Id = groupId, Members = new[] { member.Id } },
                new ReportAuthorizationRule { Id = Guid.NewGuid().ToString(), ReportId = reportId, UserGroupId = groupId },
                new ReportAuthorizationRule { Id = Guid.NewGuid().ToString(), CategoryId = categoryId, UserGroupId = groupId });
            await db.SaveChangesAsync();
        }
        // An authenticated caller with no claims, so the decision rests on the user name in the
        // resource.
        var caller = new ClaimsPrincipal(new ClaimsIdentity(Array.Empty<Claim>(), "LegacyServer"));
        var authorization = scope.ServiceProvider.GetRequiredService<IAuthorizationService>();
        async Task<bool> MayRun(string report, string userName) =>
            (await authorization.AuthorizeAsync(caller, new AuthorizedReportContext(report, userName, company), "Reports")).Succeeded;

        Assert.True(await MayRun(reportId, member.UserName));
        Assert.True(await MayRun(linkedId, member.UserName));
        // The outsider is refused even the directly granted report.
        Assert.False(await MayRun(reportId, outsider.UserName));
    }
}
