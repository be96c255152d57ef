/*
 * Sets up an HttpClient so it can talk to the version 16 server, and signs it in there.
 * ConfigureClient sets the base address and timeout, then pings the server; if the ping throws, it
 * stops. EnsureUser next checks the version 16 database for a fixed account. If the account is
 * missing, it registers it through the server's register form and gives it a SystemAdmin claim
 * directly in the database. LogIn then posts the login form. Both forms get their anti-forgery
 * token from GetCsrfToken, and both use the machine-derived password from GetPassword.
 */
using CalvaTra.Core.Configuration.Database.Version16;
using CalvaTra.Core.Modules.Configuration.Licensing.Services;
using CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System.Text.RegularExpressions;

namespace CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Client;
internal partial class V16ClientConfigurationService
{
    /// <summary>
    /// Tells whether a version 16 installation exists and supplies its database context.
    /// </summary>
    private readonly PreviousVersionService previousVersionService;
    /// <summary>
    /// Supplies the machine id from which the account password is built.
    /// </summary>
    private readonly MachineInfoService machineInfoService;
    /// <summary>
    /// Absolute root of the version 16 server; the graphql, register and login addresses are all
    /// resolved against it.
    /// </summary>
    private readonly Uri serverAddress;

    /// <summary>
    /// Written in upper case so that it can be compared directly with NormalizedUserName in the
    /// database.
    /// </summary>
    private const string Username = "SOLMEREN_VERSION_17";

    public V16ClientConfigurationService(PreviousVersionService previousVersionService, MachineInfoService machineInfoService, IConfiguration configuration)
    {
        this.previousVersionService = previousVersionService;
        this.machineInfoService = machineInfoService;
        // The previous release's server is the "Version16:Url" setting.
        this.serverAddress = new Uri(configuration["Version16:Url"] ?? "http://localhost:5016", UriKind.Absolute);
    }

    public void ConfigureClient(HttpClient client)
    {
        // The configuration areas are registered twice at start, so a client comes here twice; the
        // second time it is set up already.
        if (client.BaseAddress != null)
            return;

        // Resolves relative to serverAddress: a base whose path ends in "/v16/" gives
        // "/v16/graphql", while one ending in "/v16" replaces that last segment and gives
        // "/graphql".
        client.BaseAddress = new Uri(serverAddress, "graphql");
        // The short timeout also covers the ping and the form requests sent through this client,
        // so a server that does not answer is given up on quickly.
        client.Timeout = TimeSpan.FromSeconds(2);

        // Any exception, such as a refused connection or the timeout, ends setup. BaseAddress is
        // already set at that point, so a later call returns early without trying again.
        try {// Ping
            client.Send(new HttpRequestMessage(HttpMethod.Get, ""));
        }
        catch {
            return;
        }

        // Login is attempted only once an account is known to exist or has just been created.
        if (!EnsureUser(client))
            return;

        LogIn(client);
    }

    /// <summary>
    /// Fetches a fresh anti-forgery token and posts the username and password as a form. It reports
    /// whether the server answered with a success status.
    /// </summary>
    private bool LogIn(HttpClient client)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, new Uri(serverAddress, "identity/account/login"));

        var content = new FormUrlEncodedContent(new[]
        {
            new KeyValuePair<string, string>("Input.Username", Username),
            new KeyValuePair<string, string>("Input.Password", GetPassword()),
            new KeyValuePair<string, string>("__RequestVerificationToken", GetCsrfToken(client)),
        });

        request.Content = content;

        var response = client.Send(request);

        return response.IsSuccessStatusCode;
    }

    /// <summary>
    /// Returns true when the account already exists, or once it has been registered and given its
    /// claim. It returns false when there is no version 16 installation, when registration fails,
    /// or when the new row cannot be found afterwards.
    /// </summary>
    private bool EnsureUser(HttpClient client)
    {
        // Without a previous installation there is no database to check, so nothing is done.
        if (!previousVersionService.HasPreviousVersion())
            return false;

        using ApplicationDbContext context = previousVersionService.GetVersion16Context()!;

        // The account is searched for in the database directly, not through the server.
        var user = context.Users
            .FirstOrDefault(u => u.NormalizedUserName == V16ClientConfigurationService.Username);

        if (user is not null)
            return true;

        // The same machine-derived value goes into both the password and the confirmation fields,
        // and LogIn builds it again the same way.
        var password = GetPassword();

        var content = new FormUrlEncodedContent(new[]
        {
            new KeyValuePair<string, string>("LogInOnRegister", "True"),
            new KeyValuePair<string, string>("Input.Username", V16ClientConfigurationService.Username),
            new KeyValuePair<string, string>("Input.Password", password),
            new KeyValuePair<string, string>("Input.ConfirmPassword", password),
            new KeyValuePair<string, string>("__RequestVerificationToken", GetCsrfToken(client)),
        });

        var request = new HttpRequestMessage(HttpMethod.Post, new Uri(serverAddress, "identity/account/register"));

        request.Content = content;

        // LogInOnRegister is sent together with the form, and this request runs on the same client
        // that LogIn uses afterwards.
        var response = client.Send(request);

        if (!response.IsSuccessStatusCode)
            return false;

        // Searches again after registration, because the server creates the row and its id is
        // needed for the claim.
        user = context.Users
            .FirstOrDefault(u => u.NormalizedUserName == V16ClientConfigurationService.Username);

        if (user is null)
            return false;

        // The next claim id is the current maximum plus one: existing ids 3 and 7 give 8, and an
        // empty table gives 1 through the nullable cast and the "?? 0".
        context.UserClaims.Add(new Microsoft.AspNetCore.Identity.IdentityUserClaim<string>
        {
            Id = (context.UserClaims.Max(c => (int?)c.Id) ?? 0) + 1,
            UserId = user.Id,
            ClaimType = "SystemAdmin",
            ClaimValue = "true"
        });

        // Writes the claim straight to the version 16 database, bypassing the server.
        context.SaveChanges();

        return true;
    }

    /// <summary>
    /// Loads the register page and takes the first capture group of CsrfRegex from the HTML. It
    /// blocks on the body read, because ConfigureClient is synchronous.
    /// </summary>
    private string GetCsrfToken(HttpClient client)
    {
        var registerRequest = new HttpRequestMessage(HttpMethod.Get, new Uri(serverAddress, "identity/account/register"));
        var registerResponseBody = client.Send(registerRequest).Content.ReadAsStringAsync().Result;
        var token = CsrfRegex().Match(registerResponseBody).Groups[1].Value;

        return token;
    }

    /// <summary>
    /// Built from the machine id, so it can be derived again at any time and never needs to be
    /// stored.
    /// </summary>
    private string GetPassword()
    {
        return machineInfoService.GetMachineIdPublic() + "1A*";
    }

    /// <summary>
    /// Captures the value attribute of the hidden __RequestVerificationToken input on the form
    /// page.
    /// </summary>
    [GeneratedRegex(@"__RequestVerificationToken"" type=""hidden"" value=""(.*)"" />")]
    private static partial Regex CsrfRegex();
}
