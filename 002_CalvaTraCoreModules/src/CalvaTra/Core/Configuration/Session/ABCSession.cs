using System.Security.Claims;
using Microsoft.AspNetCore.Http;

namespace CalvaTra.Core.Configuration.Session;

/// <summary>
/// Reads the session from the current request: the company from the company-id cookie, or else
/// from the user's token, the legacy numbers from the LegacyServerNumber and CompanyNumber headers.
/// A company set through IABCConfigurableSession wins over the request's.
/// </summary>
public class ABCSession : IABCConfigurableSession
{
    public const string CompanyIdCookie = "CompanyId";

    private readonly IHttpContextAccessor accessor;
    private string companyId;

    public ABCSession(IHttpContextAccessor accessor)
    {
        this.accessor = accessor;
    }

    private HttpRequest Request => accessor.HttpContext?.Request;

    public bool HasSession => companyId != null || accessor.HttpContext != null;

    public string CompanyId
    {
        get => companyId ?? Request?.Cookies[CompanyIdCookie] ?? User?.FindFirst(CompanyIdCookie)?.Value;
        set => companyId = value;
    }

    public int? LegacyServerNumber => HeaderNumber("LegacyServerNumber");

    public int? CompanyNumber => HeaderNumber("CompanyNumber");

    public ClaimsPrincipal User => accessor.HttpContext?.User;

    public string UserName => User?.Identity?.Name;

    public string BasePath => Request == null ? null : $"{Request.Scheme}://{Request.Host}{Request.PathBase}";

    public string Host => Request?.Host.Value;

    public string Scheme => Request?.Scheme;

    private int? HeaderNumber(string name)
    {
        return int.TryParse(Request?.Headers[name].FirstOrDefault(), out var number) ? number : null;
    }
}
