/*
 * Settings for the Fishbowl integration: server and web port, login credentials, and nullable
 * flags for whether customers and items are pushed.
 */
using CalvaTra.API;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Integrations.Events.Fishbowl
{
    public class FishbowlConfig : IIntegrationConfig
    {
        public int? WebPort { get; set; }
        public string Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool? PushCustomers { get; set; }
        public bool? PushItems { get; set; }
    }
}
