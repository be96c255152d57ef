/*
 * Checks two finance read paths against a company database seeded in each test: the bankAccounts
 * GraphQL query, and the reconciliation report's transactions resolver called directly. GL
 * accounts are added through the private helper, which opens a company-bound context in its own
 * scope and saves before returning. The rows are therefore committed before the query or resolver
 * reads them.
 */
using System.Security.Claims;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Configuration.Companies.Repositories;
using CalvaTra.Core.Modules.Finance.StatementReconciliation.Repositories.Models;
using CalvaTra.DataModels.Accounts;
using CalvaTra.WebServer.Modules.Finance.BankStatementRec.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Finance;

[Collection("app")]
public class BankAccountsTests(AppFixture app)
{
    /// <summary>
    /// Adds a GL account with the given Statement1Type and returns its id. The id is random in
    /// 1..int.MaxValue, so it stays positive and fits an int, and accounts added by other tests for
    /// the same company are unlikely to clash with it.
    /// </summary>
    private async Task<long> BankAccountAsync(string company, string statementType = "B")
    {
        using var scope = app.Services.CreateScope();
        await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
        var account = new GlAccount { Id = Random.Shared.NextInt64(1, int.MaxValue), Name = "Checking", Statement1Type = statementType };
        context.GlAccount.Add(account);
        await context.SaveChangesAsync();
        return account.Id;
    }

    [Fact]
    public async Task BankAccountsListsBankAndCardAccountsWithTheirLedgerNumber()
    {
        var company = await app.CompanyIdAsync();
        // These three accounts differ only in Statement1Type: the "B" and "C" accounts are
        // expected in the list and the "I" account is not.
        var bank = await BankAccountAsync(company);
        var card = await BankAccountAsync(company, "C");
        var income = await BankAccountAsync(company, "I");
        using (var scope = app.Services.CreateScope())
        {
            await using var context = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>().CreateDbContextFromCompanyId(company);
            // The setup record is found by SystemSetupRepository.SetupRecordId. The test expects
            // the account stored in its Bank2GLAccountId to report ledger number 4, while the "C"
            // account, held by no setup field, reports null.
            var setup = await context.SystemSetup.SingleAsync(s => s.Id == SystemSetupRepository.SetupRecordId);
            setup.Bank2GLAccountId = bank;
            await context.SaveChangesAsync();
        }
        // The token carries a ReadRecord claim for the company, and the query is sent with that
        // token and the company id.
        var token = await app.SignInAsync("bank", new Claim("ReadRecord", $"{company}/("));

        var result = await app.GraphQLAsync("{ bankAccounts { id ledgerNumber } }", null, token, company);

        // Errors are checked first, with the whole response as the failure message, so a GraphQL
        // error is not hidden behind a missing data property.
        Assert.False(result.TryGetProperty("errors", out _), result.ToString());
        // Results are keyed by account id because the list can also hold other accounts of the
        // same company.
        var accounts = result.GetProperty("data").GetProperty("bankAccounts").EnumerateArray()
            .ToDictionary(a => a.GetProperty("id").GetInt64(), a => a.GetProperty("ledgerNumber"));
        Assert.Equal(4, accounts[bank].GetInt32());
        Assert.Equal(System.Text.Json.JsonValueKind.Null, accounts[card].ValueKind);
        Assert.DoesNotContain(income, accounts.Keys);
    }

    /// <summary>
    /// No field of the start returns a reconciliation report, so its transactions resolver is run
    /// on the program's services.
    /// </summary>
    [Fact]
    public async Task ReconciliationReportListsTheStatementsOutstandingTransactionsButNotInternalOnes()
    {
        var company = await app.CompanyIdAsync();
        var account = await BankAccountAsync(company);
        var statement = Random.Shared.NextInt64(1, long.MaxValue);
        using var scope = app.Services.CreateScope();
        // The scope is configured for the test company before its factory is used, because
        // CreateDbContext below takes no company argument and the resolver gets this same factory.
        scope.ServiceProvider.GetRequiredService<ScopeConfigurationService>().Configure(company);
        var factory = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>();
        await using (var context = factory.CreateDbContext())
        {
            // ExecuteSqlAsync turns each interpolated value into a parameter. Both transactions
            // fall within the statement ending 2024-01-31 and share one ledger and id: an external
            // -40 (CHK-1) and an internal 25 (MOVE-1).
            await context.Database.ExecuteSqlAsync($@"
INSERT INTO bank_statements (id, gl_account_id, date, start_balance, end_balance, debits, credits) VALUES ({statement}, {account}, '2024-01-31', 0, 100, 0, 100);
INSERT INTO ledger_bank_transactions (ledger, id, ledger_type, date, gl_account_id, amount, paycheck_amount, is_internal, reference_number)
VALUES (3, {account}, 'A', '2024-01-10', {account}, -40, 0, false, 'CHK-1'), (3, {account}, 'B', '2024-01-11', {account}, 25, 0, true, 'MOVE-1');");
        }

        // The resolver is given a report with only StatementId set, together with the scope's
        // factory.
        var transactions = await new ReconciliationReportExtension().Transactions(new ReconciliationReport { StatementId = statement }, factory);

        var transaction = Assert.Single(transactions);
        Assert.Equal("CHK-1", transaction.ReferenceNumber);
        // The -40 amount comes back as a debit of 40. MOVE-1 is left out because it is marked
        // internal.
        Assert.Equal(40, transaction.Debit);
        Assert.True(transaction.IsOutstanding);
    }
}
