/*
 * Holds the shared key that Jira requests must present. If it is left empty, every request is
 * rejected.
 */
using CalvaTra.API;

namespace CalvaTra.Integrations.Tasks.Jira;

public class JiraConfig : IIntegrationConfig
{
    public string ApiKey { get; set; } = string.Empty;
}
