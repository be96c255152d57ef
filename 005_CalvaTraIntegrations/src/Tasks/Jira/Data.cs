/*
 * Models the Jira issue payload that JiraController binds from request bodies. Only the key,
 * summary, status name, reporter and the custom field's agent link are kept.
 */
using CalvaTra.API.Tasks;
using Newtonsoft.Json;

namespace CalvaTra.Integrations.Tasks.Jira
{
    public class JiraRootObject
    {
        public required Issue  Issue { get; set; }
        public required long Timestamp { get; set; }
    }

    public class Issue
    {
        public required string Key { get; set; }
        public required Fields Fields { get; set; }
    }

    public class Fields
    {
        public required string Summary { get; set; }
        public required Status Status { get; set; }
        public required Reporter Reporter { get; set; }

        /// <summary>
        /// Newtonsoft.Json reads this member from the Customfield_10010 property. Its name matching
        /// ignores case on read.
        /// </summary>
        [JsonProperty("Customfield_10010")]
        public required CustomField10010 CustomField10010 { get; set; }
    }

    public class Reporter
    {
        public required string DisplayName { get; set; }
        public string? EmailAddress { get; set; }
    }

    public class Status
    {
        public required string Name { get; set; }
    }

    public class CustomField10010
    {
        /// <summary>
        /// The JSON key starts with an underscore, so it needs an explicit name to bind to Links.
        /// </summary>
        [JsonProperty("_links")]
        public required Links Links { get; set; }
    }

    public class Links
    {
        public string? Agent { get; set; }
    }
}
