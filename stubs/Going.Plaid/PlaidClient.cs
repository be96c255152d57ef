// Stand-in for the Going.Plaid package, which no package source serves: the client answers the
// calls with data kept in the stand-in, with no bank behind it. An item is made when a public
// token is exchanged, with a checking and a savings account and the transactions of their last
// 90 days; later calls read them by access token.
using System.Collections.Concurrent;
using Going.Plaid.Entity;

namespace Going.Plaid
{
    public enum Environment
    {
        Sandbox,
        Development,
        Production
    }

    public class PlaidClient
    {
        /// <summary>
        /// Items live in one static map shared by every client, whatever its environment, and only
        /// for the life of the process; real Plaid keeps items on its servers and refuses an access
        /// token from another environment.
        /// </summary>
        private static readonly ConcurrentDictionary<string, List<(Account Account, List<Transaction> Transactions)>> Items = new();

        private readonly Environment environment;

        public PlaidClient(Environment environment)
        {
            this.environment = environment;
        }

        public Task<Link.LinkTokenCreateResponse> LinkTokenCreateAsync(Link.LinkTokenCreateRequest request)
        {
            var error = Refuse(request)
                ?? (string.IsNullOrEmpty(request.User?.ClientUserId) ? Invalid("user.client_user_id is required") : null)
                ?? (string.IsNullOrEmpty(request.ClientName) ? Invalid("client_name is required") : null)
                ?? (request.Products == null || !request.Products.Any() ? Invalid("products must not be empty") : null)
                ?? (request.CountryCodes == null || !request.CountryCodes.Any() ? Invalid("country_codes must not be empty") : null);

            return Task.FromResult(error != null
                ? new Link.LinkTokenCreateResponse { Error = error }
                : new Link.LinkTokenCreateResponse
                {
                    LinkToken = $"link-{Name}-{Guid.NewGuid()}",
                    Expiration = DateTimeOffset.UtcNow.AddHours(4)
                });
        }

        public Task<Item.ItemPublicTokenExchangeResponse> ItemPublicTokenExchangeAsync(Item.ItemPublicTokenExchangeRequest request)
        {
            var error = Refuse(request) ?? (string.IsNullOrEmpty(request.PublicToken) ? Invalid("public_token is required") : null);
            if (error != null)
                return Task.FromResult(new Item.ItemPublicTokenExchangeResponse { Error = error });

            var accessToken = $"access-{Name}-{Guid.NewGuid()}";
            // Any non-empty public token is accepted and makes a new item with fresh data, whereas
            // Plaid refuses a token it did not issue with INVALID_PUBLIC_TOKEN; the transactions
            // are ready at once, with no PRODUCT_NOT_READY period.
            Items[accessToken] = new[] { ("Checking", AccountSubtype.Checking), ("Savings", AccountSubtype.Savings) }
                .Select(a => NewAccount(a.Item1, a.Item2))
                .ToList();

            return Task.FromResult(new Item.ItemPublicTokenExchangeResponse
            {
                AccessToken = accessToken,
                ItemId = Guid.NewGuid().ToString("N")
            });
        }

        public Task<Accounts.AccountsGetResponse> AccountsGetAsync(Accounts.AccountsGetRequest request)
        {
            var error = Refuse(request);
            if (error == null && !Items.ContainsKey(request.AccessToken ?? ""))
                error = Invalid("the provided access token is not valid", "INVALID_ACCESS_TOKEN");

            return Task.FromResult(error != null
                ? new Accounts.AccountsGetResponse { Error = error }
                : new Accounts.AccountsGetResponse { Accounts = Items[request.AccessToken].Select(a => a.Account).ToList() });
        }

        public Task<Transactions.TransactionsGetResponse> TransactionsGetAsync(Transactions.TransactionsGetRequest request)
        {
            var error = Refuse(request);
            if (error == null && !Items.ContainsKey(request.AccessToken ?? ""))
                error = Invalid("the provided access token is not valid", "INVALID_ACCESS_TOKEN");
            if (error == null && request.StartDate > request.EndDate)
                error = Invalid("start_date must not be after end_date");
            if (error != null)
                return Task.FromResult(new Transactions.TransactionsGetResponse { Error = error });

            var accounts = Items[request.AccessToken]
                .Where(a => request.Options?.AccountIds == null || request.Options.AccountIds.Contains(a.Account.AccountId))
                .ToList();
            var transactions = accounts
                .SelectMany(a => a.Transactions)
                .Where(t => t.Date.Date >= request.StartDate.Date && t.Date.Date <= request.EndDate.Date)
                .OrderByDescending(t => t.Date)
                .ToList();

            // Any count is honoured here, whereas Plaid rejects a count above 500.
            return Task.FromResult(new Transactions.TransactionsGetResponse
            {
                Accounts = accounts.Select(a => a.Account).ToList(),
                Transactions = transactions.Skip(request.Options?.Offset ?? 0).Take(request.Options?.Count ?? 100).ToList(),
                TotalTransactions = transactions.Count
            });
        }

        private string Name => environment.ToString().ToLowerInvariant();

        private static (Account, List<Transaction>) NewAccount(string name, AccountSubtype subtype)
        {
            var account = new Account
            {
                AccountId = Guid.NewGuid().ToString("N"),
                Name = name,
                OfficialName = $"Plaid {name}",
                Mask = Random.Shared.Next(0, 10000).ToString("0000"),
                Subtype = subtype
            };
            var today = DateTime.Today;
            var transactions = Enumerable.Range(0, 90)
                .Select(day => new Transaction
                {
                    TransactionId = Guid.NewGuid().ToString("N"),
                    AccountId = account.AccountId,
                    Date = today.AddDays(-day),
                    Name = day % 7 == 0 ? $"Check {1000 + day}" : $"Card purchase {day}",
                    MerchantName = day % 7 == 0 ? null : $"Merchant {day % 5}",
                    CheckNumber = day % 7 == 0 ? (1000 + day).ToString() : null,
                    Amount = Math.Round((decimal)Random.Shared.NextDouble() * 200m, 2)
                })
                .ToList();
            return (account, transactions);
        }

        /// <summary>
        /// Only the presence of the client id and secret is checked, so any non-empty pair passes,
        /// whereas Plaid checks them against the account.
        /// </summary>
        private static PlaidError Refuse(RequestBase request)
        {
            return string.IsNullOrEmpty(request.ClientId) || string.IsNullOrEmpty(request.Secret)
                ? Invalid("invalid client_id or secret provided", "INVALID_API_KEYS")
                : null;
        }

        /// <summary>
        /// Every error gets the type INVALID_REQUEST, also for INVALID_API_KEYS and
        /// INVALID_ACCESS_TOKEN, which Plaid reports with the type INVALID_INPUT.
        /// </summary>
        private static PlaidError Invalid(string message, string code = "INVALID_FIELD")
        {
            return new PlaidError { ErrorType = "INVALID_REQUEST", ErrorCode = code, ErrorMessage = message };
        }
    }

    public abstract class RequestBase
    {
        public string ClientId { get; set; }
        public string Secret { get; set; }
    }

    public abstract class ResponseBase
    {
        public PlaidError Error { get; set; }
        public bool IsSuccessStatusCode => Error == null;
        public string RequestId { get; set; } = Guid.NewGuid().ToString("N");
    }
}

namespace Going.Plaid.Entity
{
    public class PlaidError
    {
        public string ErrorType { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public enum Products
    {
        Auth,
        Transactions
    }

    public enum Language
    {
        English
    }

    public enum CountryCode
    {
        US
    }

    public enum AccountSubtype
    {
        Checking,
        Savings,
        X529
    }

    public class LinkTokenCreateRequestUser
    {
        public string ClientUserId { get; set; }
    }

    public class TransactionsGetRequestOptions
    {
        public IEnumerable<string> AccountIds { get; set; }
        public int? Count { get; set; }
        public int? Offset { get; set; }
    }

    public class Account
    {
        public string AccountId { get; set; }
        public string Name { get; set; }
        public string OfficialName { get; set; }
        public string Mask { get; set; }
        public AccountSubtype? Subtype { get; set; }
    }

    public class Transaction
    {
        public string TransactionId { get; set; }
        public string AccountId { get; set; }
        public string Name { get; set; }
        public string MerchantName { get; set; }
        public string CheckNumber { get; set; }
        public DateTime Date { get; set; }
        public decimal Amount { get; set; }
    }
}

namespace Going.Plaid.Link
{
    using Going.Plaid.Entity;

    public class LinkTokenCreateRequest : RequestBase
    {
        public LinkTokenCreateRequestUser User { get; set; }
        public string ClientName { get; set; }
        public IEnumerable<Products> Products { get; set; }
        public Language Language { get; set; }
        public IEnumerable<CountryCode> CountryCodes { get; set; }
    }

    public class LinkTokenCreateResponse : ResponseBase
    {
        public string LinkToken { get; set; }
        public DateTimeOffset Expiration { get; set; }
    }
}

namespace Going.Plaid.Item
{
    public class ItemPublicTokenExchangeRequest : RequestBase
    {
        public string PublicToken { get; set; }
    }

    public class ItemPublicTokenExchangeResponse : ResponseBase
    {
        public string AccessToken { get; set; }
        public string ItemId { get; set; }
    }
}

namespace Going.Plaid.Accounts
{
    using Going.Plaid.Entity;

    public class AccountsGetRequest : RequestBase
    {
        public string AccessToken { get; set; }
    }

    public class AccountsGetResponse : ResponseBase
    {
        public IReadOnlyList<Account> Accounts { get; set; }
    }
}

namespace Going.Plaid.Transactions
{
    using Going.Plaid.Entity;

    public class TransactionsGetRequest : RequestBase
    {
        public string AccessToken { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public TransactionsGetRequestOptions Options { get; set; }
    }

    public class TransactionsGetResponse : ResponseBase
    {
        public IReadOnlyList<Account> Accounts { get; set; }
        public IReadOnlyList<Transaction> Transactions { get; set; }
        public int TotalTransactions { get; set; }
    }
}
