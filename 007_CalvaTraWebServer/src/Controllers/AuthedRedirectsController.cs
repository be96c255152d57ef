/*
 * Issues short-lived authenticated redirects to callers that authenticate with the LegacyServer
 * scheme. Each endpoint resolves the company from the shared session and builds a target URL for
 * one destination: a given URL, a company section, a report, the data hub, GraphQL or a user's
 * authorization page. It stores that URL through AuthedRedirectsService.Add together with the
 * acting username and company id. The response carries the stored expiry and a link on this same
 * host of the form /AuthedRedirects/{id}, so the caller hands out that link rather than the target
 * itself. Report requests are also checked against the Reports policy and may attach resolved
 * report data.
 */
using CalvaTra.Authorization.Contexts;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Configuration.Companies.Services;
using CalvaTra.Core.Modules.Reports.Services;
using CalvaTra.DataModels.Reports;
using CalvaTra.WebServer.Data.Models.AuthedRequests;
using CalvaTra.WebServer.Lib.Extensions;
using CalvaTra.WebServer.Modules.Configuration.LegacyServers.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Identity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Reporting;
using Report = CalvaTra.DataModels.Reports.Report;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Http.Extensions;

namespace CalvaTra.WebServer.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class AuthedRedirectsController : ControllerBase
    {
        private readonly CompaniesService companiesService;
        private readonly AuthedRedirectsService redirectService;
        private readonly ReportsService reportsService;
        private readonly SOLMERENReportResolver reportResolver;
        private readonly IAuthorizationService authorizationService;
        private readonly CompanyDbContext companyDb;
        private readonly UserManager<User> userManager;
        /// <summary>
        /// Request-scoped session, used both to find the company and, in GetReportData, to resolve
        /// report parameters.
        /// </summary>
        private readonly IABCSession session;

        public AuthedRedirectsController(IAuthorizationService authorizationService, CompaniesService companiesService, CompanyDbContext companyDb, AuthedRedirectsService redirectService, ReportsService reportsService, SOLMERENReportResolver reportResolver, UserManager<User> userManager, IABCSession session)
        {
            this.authorizationService = authorizationService;
            this.companiesService = companiesService;
            this.redirectService = redirectService;
            this.reportsService = reportsService;
            this.reportResolver = reportResolver;
            this.companyDb = companyDb;
            this.userManager = userManager;
            this.session = session;
        }

        #region — Creation —
        [HttpPost]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> CreateRedirect(
            [FromBody] AuthedRedirectRequest request
        )
        {
            // The company comes from the session, not the body, and a missing company returns 400
            // before anything is stored.
            var companyId = (await this.companiesService.GetFromSessionAsync(this.session))?.Id;
            if (companyId is null) return CompanyNotFoundOnLegacyServer();

            // When Api is set, a non-null placeholder object is stored as the redirect's Data;
            // otherwise Data stays null.
            object data = request.Api ? new object() : null;

            // Url is stored exactly as sent, whereas GetAppToken prefixes a slash.
            var redirect = this.redirectService.Add(request.Url, request.Username, companyId, data);

            return new OkObjectResult(new AuthedRedirectResponse()
            {
                Expires = redirect.Expires,
                Url = RedirectUrl(redirect)
            });
        }
        
        /// <summary>
        /// The message echoes the CompanyNumber and LegacyServerNumber request headers so the
        /// caller can see which lookup failed.
        /// </summary>
        private IActionResult CompanyNotFoundOnLegacyServer() =>
            new BadRequestObjectResult($"Company: {Request.GetHeaderString("CompanyNumber")} not found on legacy server: {Request.GetHeaderString("LegacyServerNumber")}.");
   
        [HttpPost("appToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetAppToken(
            [FromBody] AuthedRedirectRequest request
        )
        {
            var companyId = (await this.companiesService.GetFromSessionAsync(this.session))?.Id;
            if (companyId is null) return CompanyNotFoundOnLegacyServer();

            // A slash is prefixed, so Url "dashboard" becomes "/dashboard", and an input that
            // already starts with a slash ends up with two.
            var redirect = this.redirectService.Add($"/{request.Url}", request.Username, companyId);

            return new OkObjectResult(new AuthedRedirectResponse()
            {
                Expires = redirect.Expires,
                Url = RedirectUrl(redirect)
            });
        }

        [HttpPost("companyToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetCompanyToken(
            [FromBody] CompanyTokenRequest request
        )
        {
            var companyId = (await this.companiesService.GetFromSessionAsync(this.session))?.Id;
            if (companyId is null) return CompanyNotFoundOnLegacyServer();

            // The reports and migrations sections take the company id as a query value, and every
            // other section takes it as a path segment. ToLower makes the test case-insensitive,
            // but the path keeps the original casing. For example, Section "Reports" with id 42
            // gives "/companies/Reports?id=42", and "users" gives "/companies/users/42".
            var url = request.Section.ToLower() == "reports" || request.Section.ToLower() == "migrations" ? "?id=" : "/";

            var redirect = this.redirectService.Add($"/companies/{request.Section}{url}{companyId}", request.Username, companyId);

            return new OkObjectResult(new AuthedRedirectResponse()
            {
                Expires = redirect.Expires,
                Url = RedirectUrl(redirect)
            });
        }

        [HttpPost("reportToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetReportToken(
            [FromBody] ReportTokenRequest request
        )
        {
            var companyId = (await this.companiesService.GetFromSessionAsync(this.session))?.Id;
            if (companyId is null) return CompanyNotFoundOnLegacyServer();

            // The report is found by its Cram id, not its internal id, and an unknown id returns
            // 404.
            var report = await this.reportsService.GetByCramIdAsync(request.CramReportId);
            if (report is null) return NotFound();

            var userName = request.Username;

            // Authorization is checked for the username named in the body. The context carries the
            // report's internal Id, that username and the company, and is evaluated against the
            // "Reports" policy. On failure the endpoint returns 401 and nothing is stored.
            var authResult = await this.authorizationService.AuthorizeAsync(
                User,
                new AuthorizedReportContext(report.Id, userName, companyId),
                "Reports"
            );
            if (!authResult.Succeeded)
                return Unauthorized();

            AuthedRedirect redirect;

            // "rest" stores the viewer endpoint with resolved report data as Data. "pdf", "screen"
            // and any other value, including null, build a report URL through FormatReportURL,
            // with the output value passed through.
            switch (request.Output)
            {
                case "pdf":
                    redirect = this.redirectService.Add(ReportQueryHelpers.FormatReportURL(report, request.Parameters, request.Output), userName, companyId);
                    break;
                case "rest": 
                    redirect = this.redirectService.Add("/api/reports/viewer", userName, companyId, await GetReportData(report, request));
                    break;
                case "screen":
                default: 
                    redirect = this.redirectService.Add(ReportQueryHelpers.FormatReportURL(report, request.Parameters, request.Output), userName, companyId);
                    break;
            }

            return new OkObjectResult(new AuthedRedirectResponse()
            {
                Expires = redirect.Expires,
                Url = RedirectUrl(redirect)
            });
        }

        [HttpPost("dataHubToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetDataHubToken(
            [FromBody] dynamic request
        )
        {
            // The body is untyped, only its username member is read, and its value is converted to
            // string on assignment.
            string userName = request.username;

            var companyId = (await this.companiesService.GetFromSessionAsync(this.session))?.Id;
            if (companyId is null) return CompanyNotFoundOnLegacyServer();

            var redirect = this.redirectService.Add($"/api/hubs/data", userName, companyId);

            return new OkObjectResult(new AuthedRedirectResponse()
            {
                Expires = redirect.Expires,
                Url = RedirectUrl(redirect)
            });
        }

        [HttpPost("graphQlToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetGraphQLToken(
            [FromBody] dynamic request
        )
        {
            string userName = request.username;

            var companyId = (await this.companiesService.GetFromSessionAsync(this.session))?.Id;
            if (companyId is null) return CompanyNotFoundOnLegacyServer();

            var redirect = this.redirectService.Add($"/graphql/", userName, companyId);

            return new OkObjectResult(new AuthedRedirectResponse()
            {
                Expires = redirect.Expires,
                Url = RedirectUrl(redirect)
            });
        }
        
        [HttpPost("userToken")]
        [Authorize(AuthenticationSchemes = "LegacyServer")]
        public async Task<IActionResult> GetUserToken(
            [FromBody] UserTokenRequest request
        )
        {            
            var companyId = (await this.companiesService.GetFromSessionAsync(this.session))?.Id;
            if (companyId is null) return CompanyNotFoundOnLegacyServer();

            // The user being edited is looked up by EditUsername, and a missing user returns 404.
            // The redirect acts for request.Username but opens the found user's page by Id.
            var user = await this.userManager.FindByNameAsync(request.EditUsername);
            if (user is null) return NotFound();
            var redirect = this.redirectService.Add($"/configuration/users/{user.Id}/edit/authorization", request.Username, companyId);

            return new OkObjectResult(new AuthedRedirectResponse()
            {
                Expires = redirect.Expires,
                Url = RedirectUrl(redirect)
            });
        }
        #endregion

        #region — Helpers —
        /// <summary>
        /// The absolute URL is built on the scheme and host of the current request. A missing port
        /// becomes -1, which makes UriBuilder use the scheme's default port. The Id is escaped so
        /// that reserved characters stay inside one path segment.
        /// </summary>
        private string RedirectUrl(AuthedRedirect redirect)
        {
            var url = new UriBuilder(
                this.Request.Scheme,
                this.Request.Host.Host,
                this.Request.Host.Port ?? -1
            );

            url.Path = $"/AuthedRedirects/{Uri.EscapeDataString(redirect.Id)}";

            return url.ToString();
        }

        /// <summary>
        /// Collects what the REST report viewer needs, and the result is stored as the redirect's
        /// Data.
        /// </summary>
        private async Task<RestReportData> GetReportData(Report report, ReportTokenRequest request)
        {
            // The print channel is chosen in this order: the request's PrintChannelId, then the
            // report's own channel, then the channel with key 1. FindAsync returns null for an
            // unknown key, so a requested id that does not exist yields a null channel instead of
            // falling back.
            PrintChannel printChannel = report.PrintChannel;
            if (request.PrintChannelId is not null)
                printChannel = await this.companyDb.PrintChannels.FindAsync(request.PrintChannelId.Value);
            else if (printChannel is null)
                printChannel = await this.companyDb.PrintChannels.FindAsync(1);

            // The encoded id combines Id and IsCustom, and the same value goes to the resolver and
            // into the payload, so both refer to the same report.
            var reportId = ReportQueryHelpers.EncodeReportId(report.Id, report.IsCustom);

            // Resolved parameters are flattened to name and string pairs through ToString, and
            // ToDictionary throws if two parameters share a name.
            return new RestReportData()
            {
                ReportId = reportId,
                PrintChannel = printChannel,
                Parameters = (await this.reportResolver.ResolveReportParametersAsync(this.session, reportId, request.Parameters))
                    .ToDictionary(p => p.Name, p => p.Value.ToString()),
            };
        }

        private class RestReportData
        {
            public string ReportId { get; set; }
            public PrintChannel PrintChannel { get; set; }
            public Dictionary<string, string> Parameters { get; set; }
        }
        #endregion
    }
}
