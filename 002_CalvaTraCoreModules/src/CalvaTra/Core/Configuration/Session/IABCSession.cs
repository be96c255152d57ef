using System.Security.Claims;

namespace CalvaTra.Core.Configuration.Session;

/// <summary>
/// The company and user a request or background job works for.
/// </summary>
public interface IABCSession
{
    bool HasSession { get; }
    string CompanyId { get; }
    int? LegacyServerNumber { get; }
    int? CompanyNumber { get; }
    ClaimsPrincipal User { get; }
    string UserName { get; }
    string BasePath { get; }
    string Host { get; }
    string Scheme { get; }
}

/// <summary>
/// A session whose company can be set, as for a background job that names its company.
/// </summary>
public interface IABCConfigurableSession : IABCSession
{
    new string CompanyId { get; set; }
}
