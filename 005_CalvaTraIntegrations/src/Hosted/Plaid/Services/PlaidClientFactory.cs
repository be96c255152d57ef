/*
 * Builds a new PlaidClient on each call for the configured Plaid environment, and throws when no
 * environment is set.
 */
using Going.Plaid;
using System;

namespace CalvaTra.Integrations.Hosted.Plaid.Services
{
    public class PlaidClientFactory
    {
        private readonly PlaidConfig config;

        public PlaidClientFactory(PlaidConfig config)
        {
            this.config = config;
        }

        public PlaidClient GetClient()
        {
            if (!this.config.Environment.HasValue)
                throw new Exception("Plaid environment must be specified in the integration configuration.");

            // HasValue was checked above, so GetValueOrDefault here always returns the configured
            // environment.
            return new PlaidClient(this.config.Environment.GetValueOrDefault());
        }
    }
}
