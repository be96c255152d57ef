/*
 * Sets the session's company id, returning false when the injected session cannot be configured.
 */
namespace CalvaTra.Core.Configuration.Session;

public class ScopeConfigurationService(IABCSession session)
{
    public bool Configure(string companyId)
    {
        if (session is not IABCConfigurableSession configurableSession)
            return false;

        configurableSession.CompanyId = companyId;

        return true;
    }
}
