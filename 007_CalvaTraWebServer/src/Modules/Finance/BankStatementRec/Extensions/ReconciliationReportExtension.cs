/*
 * Adds a transactions field to ReconciliationReport. It calls the database function
 * bank_statement_outstanding_transactions with the report's StatementId and keeps only the rows
 * that are not internal, loading them into memory for that report.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Finance.Models;
using CalvaTra.Core.Modules.Finance.StatementReconciliation.Repositories.Models;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Finance.BankStatementRec.Extensions
{
    [ExtendObjectType(typeof(ReconciliationReport))]
    public class ReconciliationReportExtension
    {
        public async Task<IEnumerable<OutstandingTransactionReportItem>> Transactions(
            [Parent] ReconciliationReport report,
            [Service] ICompanyDbContextFactory factory)
        {
            var dc = factory.CreateDbContext();

            // FromSqlInterpolated sends StatementId as a database parameter rather than splicing
            // it into the text. The IsInternal filter composes onto that SQL, so internal rows are
            // dropped in the database.
            var result = await dc.OutstandingTransactionReportItems
                .FromSqlInterpolated($"SELECT * FROM bank_statement_outstanding_transactions({report.StatementId})")
                .Where(t => t.IsInternal == false)
                .ToListAsync();

            return result;
        }
    }
}
