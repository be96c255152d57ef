/*
 * GraphQL mutations that link a general-ledger account to Plaid. One exchanges a Link public token
 * for an access token and stores it on the account; the other records which remote bank account
 * the ledger account maps to. Both require the Plaid.Configuration policy and create a fresh
 * company database context for each call.
 */
using CalvaTra.Core.Configuration;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Accounts;
using CalvaTra.Integrations.Hosted.Plaid.Services;
using Going.Plaid;
using Going.Plaid.Entity;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Integrations.Hosted.Plaid.GraphQL
{
    [ExtendObjectType("Mutation")]
    public class PlaidMutations
    {
        /// <summary>
        /// The token is exchanged before the account is looked up, so an unknown accountId throws
        /// only after a successful exchange; a failed exchange throws without touching the
        /// database.
        /// </summary>
        [Authorize(Policy = "Plaid.Configuration")]
        public async Task<GlAccount> ProcessPublicTokenAsync(string publicToken, long accountId, [Service] PlaidClientFactory clientFactory, [Service] PlaidConfig config, [Service] ICompanyDbContextFactory factory)
        {
            PlaidClient client = clientFactory.GetClient();
            var response = await client.ItemPublicTokenExchangeAsync(new Going.Plaid.Item.ItemPublicTokenExchangeRequest
            {
                ClientId = config.ClientId,
                Secret = config.Secret,
                PublicToken = publicToken
            });

            if (response.IsSuccessStatusCode)
            {
                var context = factory.CreateDbContext();
                var account = await context.GlAccount.FirstOrDefaultAsync(a => a.Id == accountId);
                if (account is null)
                    throw new Exception("Couldn't find the specified bank account.");

                account.BankAccessToken = response.AccessToken;
                await context.SaveChangesAsync();
            }
            else
            {
                throw new Exception("Couldn't exchange the public token.");
            }

            // Returns a new object holding only the id and token rather than the saved entity, so
            // the account's other fields come back unset.
            return new GlAccount
            {
                Id = accountId,
                BankAccessToken = response.AccessToken
            };
        }

        [Authorize(Policy = "Plaid.Configuration")]
        public async Task<GlAccount> GlAccountUpdateAccountId(long accountId, string remoteAccountId, [Service] ICompanyDbContextFactory factory)
        {
            var context = factory.CreateDbContext();
            var account = await context.GlAccount.FirstOrDefaultAsync(a => a.Id == accountId);
            if (account is null)
                throw new Exception("Couldn't find the specified bank account.");

            // The remote id is stored without checking it against Plaid; PlaidTransactions later
            // filters transactions by it.
            account.BankAccountId = remoteAccountId;
            await context.SaveChangesAsync();

            return account;
        }
    }
}
