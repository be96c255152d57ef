/*
 * Plaid credentials and environment; a null Environment makes PlaidClientFactory.GetClient throw
 * before any Plaid call.
 */
using CalvaTra.API;
using Going.Plaid;

namespace CalvaTra.Integrations.Hosted.Plaid
{
    public class PlaidConfig : IIntegrationConfig
    {
        public string ClientId { get; set; }
        public string Secret { get; set; }
        public Going.Plaid.Environment? Environment { get; set; }
    }
}
