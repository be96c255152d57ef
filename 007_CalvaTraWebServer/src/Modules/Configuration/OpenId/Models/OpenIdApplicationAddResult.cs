/*
 * Response of OpenIdApplicationAdd and the only place the generated client secret reaches the
 * caller, since OpenIdApplication hides ClientSecret. Strings default to empty and Permissions to
 * an empty list.
 */
using System.Collections.Generic;

namespace CalvaTra.WebServer.Modules.Configuration.OpenId.Models
{
    public class OpenIdApplicationAddResult
    {
        public string Id { get; set; } = string.Empty;

        public string ClientId { get; set; } = string.Empty;

        public string CompanyId { get; set; } = string.Empty;

        public string ClientSecret { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;

        public List<string> Permissions { get; set; } = new();
    }
}
