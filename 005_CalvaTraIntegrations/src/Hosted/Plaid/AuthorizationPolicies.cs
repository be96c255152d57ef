/*
 * Declares the policy name that gates linking and configuring bank accounts through Plaid.
 */
using CalvaTra.Authorization.Attributes;

namespace CalvaTra.Integrations.Hosted.Plaid
{
    [PoliciesTree]
    public static class AuthorizationPolicies
    {
        [PolicyName("Plaid Configuration"), PolicyDescription("Allow users to link and configure bank accounts.")]
        public const string PlaidConfiguration = "Plaid.Configuration";
    }
}
