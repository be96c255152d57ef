/*
 * GraphQL queries for the Plaid flow: creating a Link token, listing the distinct stored
 * connections, listing the bank accounts behind an access token, and fetching transactions for a
 * ledger account. The account and transaction queries use the access token and remote account id
 * that PlaidMutations stores on GlAccount. Each Plaid call sends the configured client id and
 * secret, and an unsuccessful response becomes an exception carrying Plaid's error message.
 */
using CalvaTra.Core.Configuration;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Integrations.Hosted.Plaid.Services;
using Going.Plaid;
using Going.Plaid.Entity;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Integrations.Hosted.Plaid.GraphQL
{
    [ExtendObjectType("Query")]
    public class PlaidQueries
    {
        [Authorize(Policy = "Plaid.Configuration")]
        public async Task<string> GetLinkTokenAsync([HotChocolate.Service] PlaidClientFactory clientFactory, [HotChocolate.Service] PlaidConfig config)
        {
            var client = clientFactory.GetClient();
            // A new random user id is sent with each request, so the Link token is tied to no user
            // of this app; it asks for Auth and Transactions, in English, for US institutions.
            var x = await client.LinkTokenCreateAsync(new Going.Plaid.Link.LinkTokenCreateRequest
            {
                User = new LinkTokenCreateRequestUser() { ClientUserId = Guid.NewGuid().ToString() },
                ClientId = config.ClientId,
                Secret = config.Secret,
                ClientName = "SOLMEREN Accounting",
                Products = new[] { Products.Auth, Products.Transactions },
                Language = Language.English,
                CountryCodes = new[] { CountryCode.US },
            });

            if (x.IsSuccessStatusCode)
            {
                return x.LinkToken;
            }

            throw new Exception(x.Error?.ErrorMessage);
        }

        [Authorize(Policy = "Plaid.Configuration")]
        public async Task<List<Models.PlaidConnection>> GetPlaidConnectionsAsync([Service] ICompanyDbContextFactory factory)
        {
            var context = factory.CreateDbContext();
            // Several ledger accounts can share one access token, so Distinct reduces them to one
            // connection per token.
            var tokens = await context.GlAccount.Where(a => !string.IsNullOrEmpty(a.BankAccessToken)).Select(a => a.BankAccessToken).Distinct().ToListAsync();
            // The label uses the token's last four characters: a token ending in "9f3c" becomes
            // "Connection #9f3c".
            return tokens.Select(c => new Models.PlaidConnection(c, $"Connection #{c.Substring(c.Length - 4, 4)}")).ToList();
        }

        [Authorize(Policy = "Plaid.Configuration")]
        public async Task<List<Account>> PlaidBankAccountsAsync(string accessToken, [Service] PlaidClientFactory clientFactory, [Service] PlaidConfig config)
        {
            var client = clientFactory.GetClient();
            var accounts = await client.AccountsGetAsync(new Going.Plaid.Accounts.AccountsGetRequest
            {
                AccessToken = accessToken,
                ClientId = config.ClientId,
                Secret = config.Secret,
            });

            if (!accounts.IsSuccessStatusCode)
                throw new Exception(accounts.Error?.ErrorMessage);

            // A successful response with no account list gives an empty list rather than null.
            if (accounts.Accounts == null)
                return new List<Account>();

            return accounts.Accounts.ToList();
        }

        /// <summary>
        /// Uses a different authorization policy from the other Plaid queries.
        /// </summary>
        [Authorize(Policy = "BankStatementReconciliationRead")]
        public async Task<List<Models.PlaidTransaction>> PlaidTransactions(long accountId, [Service] ICompanyDbContextFactory factory, [Service] PlaidClientFactory clientFactory, [Service] PlaidConfig config, DateTime? startDate = null, DateTime? endDate = null)
        {
            // With no dates given, the window is the last 28 days up to now, in local time.
            startDate ??= DateTime.Now.AddDays(-28);
            endDate ??= DateTime.Now;
            var client = clientFactory.GetClient();
            var account = await factory.CreateDbContext().GlAccount.FirstOrDefaultAsync(g => g.Id == accountId);
            if (account is null)
                throw new Exception("Could not find the specified bank account.");

            var transactions = new List<Transaction>();
            // Fetches 100 at a time, using the count already collected as the next offset: with
            // 230 in total, offsets 0, 100 and 200 are requested, and the loop stops once 230 are
            // held.
            while (true)
            {
                var txResponse = await client.TransactionsGetAsync(new Going.Plaid.Transactions.TransactionsGetRequest
                {
                    AccessToken = account.BankAccessToken,
                    ClientId = config.ClientId,
                    Secret = config.Secret,
                    StartDate = startDate.Value,
                    EndDate = endDate.Value,
                    Options = new TransactionsGetRequestOptions { AccountIds = new string[] { account.BankAccountId }, Count = 100, Offset = transactions.Count }
                });

                if (!txResponse.IsSuccessStatusCode)
                    throw new Exception(txResponse.Error?.ErrorMessage);

                // An empty page also ends the loop, so it stops even if the reported total is
                // never reached.
                if (txResponse.Transactions is null || !txResponse.Transactions.Any())
                    break;

                transactions.AddRange(txResponse.Transactions);
                if (transactions.Count >= txResponse.TotalTransactions)
                    break;
            }

            // Only these fields are copied into the app's own transaction model.
            return transactions.Select(t => new Models.PlaidTransaction
            {
                Name = t.Name,
                CheckNumber = t.CheckNumber,
                Date = t.Date,
                MerchantName = t.MerchantName,
                Amount = t.Amount,
                Id = t.TransactionId
            }).ToList();
        }
    }
}
