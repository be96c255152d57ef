/*
 * Runs the ledger-entry service on a bank transfer between two freshly added bank GL accounts. A
 * balanced transfer is saved and read back, and an unbalanced one is refused. Each test configures
 * a new scope for its company before resolving ILedgerEntryService, then passes the result of New
 * to ValidateAndSave.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Finance.GlAccounts.Services;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Models;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Services;
using CalvaTra.DataModels.Accounts;
using Microsoft.Extensions.DependencyInjection;
using LedgerEntryDetail = CalvaTra.DataModels.Ledgers.LedgerEntryDetail;

namespace CalvaTra.Tests.Finance;

/// <summary>
/// Nothing in the start calls the GL-account and ledger-entry services yet, so they are run on
/// the program's services with the session set to the test company.
/// </summary>
[Collection("app")]
public class LedgerEntriesTests(AppFixture app)
{
    /// <summary>
    /// Adds a "B" GL account with a random positive id that fits an int, saved in its own scope so
    /// the row is committed before the service reads it.
    /// </summary>
    private async Task<long> BankAccountAsync(string company)
    {
        using var scope = app.Services.CreateScope();
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
        var account = new GlAccount { Id = Random.Shared.NextInt64(1, int.MaxValue), Name = "Bank", Statement1Type = "B" };
        context.GlAccount.Add(account);
        await context.SaveChangesAsync();
        return account.Id;
    }

    /// <summary>
    /// Builds a transfer that debits the to account and credits the from account, with no extra
    /// detail lines. Giving different debit and credit amounts makes the entry unbalanced.
    /// </summary>
    private static LedgerEntry Transfer(long from, long to, decimal debit, decimal credit) => new()
    {
        Date = new DateOnly(2024, 3, 1),
        TransactionType = "Bank Transfer",
        DebitDetail = new LedgerEntryDetail { GlAccountId = to, DebitAmount = debit },
        CreditDetail = new LedgerEntryDetail { GlAccountId = from, CreditAmount = credit },
        Details = []
    };

    [Fact]
    public async Task ABankTransferIsSavedWithGeneratedIdsAndReadBackAsDebitAndCredit()
    {
        var company = await app.CompanyIdAsync();
        // Both accounts are created and saved before the service scope exists.
        var (from, to) = (await BankAccountAsync(company), await BankAccountAsync(company));
        using var scope = app.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<ScopeConfigurationService>().Configure(company);
        var service = scope.ServiceProvider.GetRequiredService<ILedgerEntryService>();

        // New prepares the entry first; ValidateAndSave then returns one result that carries both
        // the saved data and the validation outcome.
        var saved = await service.ValidateAndSave(await service.New(Transfer(from, to, 50, 50)));

        // If the check fails, its message lists each flattened validation result as field and
        // message.
        Assert.True(saved.IsValid, string.Join(", ", saved.Validation.GetFlattenedResults().Select(n => $"{n.FieldId}: {n.Message}")));
        Assert.NotEqual(0, saved.Data.Id);
        // A second scope, configured for the same company, reads the entry back by its generated
        // id.
        using var reader = app.Services.CreateScope();
        reader.ServiceProvider.GetRequiredService<ScopeConfigurationService>().Configure(company);
        var read = await reader.ServiceProvider.GetRequiredService<ILedgerEntryService>().GetById(saved.Data.Id);
        // The debit side lands on the to account and the credit side on the from account.
        Assert.Equal((to, from), (read.Data.DebitDetail.GlAccountId, read.Data.CreditDetail.GlAccountId));
        Assert.Equal("B", (await reader.ServiceProvider.GetRequiredService<IGlAccountService>().GetById(to)).Data.Statement1Type);
    }

    [Fact]
    public async Task AnUnbalancedTransferIsRefused()
    {
        var company = await app.CompanyIdAsync();
        var (from, to) = (await BankAccountAsync(company), await BankAccountAsync(company));
        using var scope = app.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<ScopeConfigurationService>().Configure(company);
        var service = scope.ServiceProvider.GetRequiredService<ILedgerEntryService>();

        var saved = await service.ValidateAndSave(await service.New(Transfer(from, to, 50, 40)));

        // A debit of 50 against a credit of 40 fails, and the flattened results hold the
        // equal-totals message.
        Assert.False(saved.IsValid);
        Assert.Contains(saved.Validation.GetFlattenedResults(), n => n.Message == "Debits and Credits must be equal");
    }
}
