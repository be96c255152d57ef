/*
 * An Entity Framework Core migration for the company database that, in Up, runs one raw SQL
 * statement adding bank transaction rows for ledger headers from five per-ledger tables, while
 * Down is left empty.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CalvaTra.Core.Configuration.Database;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb {
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20231102130909_Missing_Ledger_Bank_Transaction_When_Zero_Change")]
    public partial class Missing_Ledger_Bank_Transaction_When_Zero_Change : Migration {

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each header's ledger is its table's sequence tag (3 to 7), and its id is the header
            // id divided by ten: 12340 gives 1234.0 with reference '1234', while 12345 gives
            // 1234.5 with reference '1234.5', with TRIM removing the sign padding that to_char
            // adds. Only headers with non-zero total_amount and a null gl_account_id after the
            // LEFT JOIN are inserted, and resolve_bank_account supplies the account for each
            // ledger and date.
            migrationBuilder.Sql(@"INSERT INTO ledger_bank_transactions (ledger, id, ledger_type, date, vendor_id, gl_account_id, amount, 
                                      bank_statement_id, employee_id, paycheck_amount, is_internal, reference_number)
    (
        WITH headers AS (
            SELECT 3 AS sequence_id, * FROM ledger_c_transaction
            UNION ALL
            SELECT 4 AS sequence_id, * FROM ledger_d_transaction
            UNION ALL
            SELECT 5 AS sequence_id, * FROM ledger_e_transaction
            UNION ALL
            SELECT 6 AS sequence_id, * FROM ledger_f_transaction
            UNION ALL
            SELECT 7 AS sequence_id, * FROM ledger_g_transaction
        ),
            bank_transactions AS (
            SELECT ledger, id, ledger_type, date, vendor_id, gl_account_id, amount, bank_statement_id, reference_number
            FROM ledger_bank_transactions
        ),
            new_transactions AS (
            SELECT sequence_id AS ledger, to_char(h.id/10::numeric, '9999999.0')::numeric AS id,
            'L' AS ledger_type, h.date, h.vendor_id, (select * from resolve_bank_account(sequence_id, h.date)) AS gl_account_id, total_amount AS amount, 
            null::bigint AS bank_statement_id, '' AS employee_id, 0.00 as paycheck_amount, 'false'::boolean AS is_internal,
            TRIM(REPLACE(to_char(h.id/10::numeric, '9999999.0'), '.0', ''))::text AS reference_number
            FROM headers h 
            LEFT JOIN bank_transactions b ON h.sequence_id = b.ledger AND b.id = REPLACE(to_char(h.id/10::numeric, '9999999.0'), '.0', '')::numeric
            WHERE total_amount <> 0
            AND gl_account_id ISNULL
        )
    select * from new_transactions order by id
);", false);
    }
    /// <summary>
    /// Rolling back deletes nothing, so the inserted rows remain.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
