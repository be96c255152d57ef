namespace CalvaTra.Authorization.Contexts;

/// <summary>
/// The resource of a company policy check: the company it is asked for.
/// </summary>
public class AuthorizedCompanyContext
{
    public string CompanyId { get; }

    public AuthorizedCompanyContext(string companyId)
    {
        CompanyId = companyId;
    }
}

/// <summary>
/// The resource of a system-wide policy check, bound to no company.
/// </summary>
public class GlobalZeroContext
{
}

/// <summary>
/// The resource of a report policy check: a report, for a user in a company.
/// </summary>
public class AuthorizedReportContext
{
    public string ReportId { get; }
    public string UserName { get; }
    public string CompanyId { get; }

    public AuthorizedReportContext(string reportId, string userName, string companyId)
    {
        ReportId = reportId;
        UserName = userName;
        CompanyId = companyId;
    }
}
