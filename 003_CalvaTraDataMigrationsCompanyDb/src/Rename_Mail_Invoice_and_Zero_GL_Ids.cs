/*
 * Company-database migration that renames a customer column and sets general-ledger account ids to
 * 0 on invoice detail, work order detail and item rows whose unit matches a fixed set of codes. Up
 * renames the column first and then runs the three updates as one SQL batch, while Down only
 * renames the column back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using NpgsqlTypes;
using CalvaTra.DataMigrations;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb {
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20201104194243_Rename_Mail_Invoice_and_Zero_GL_Ids")]
    public partial class Rename_Mail_Invoice_and_Zero_GL_Ids : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming keeps the column's data, so only code that uses the old name must change.
            migrationBuilder.RenameColumn(
                name: "mail_invoice",
                table: "customer",
                newName: "contact_type");

            // All three statements share the same unit filter, so a change to the code list must
            // be made in each. A unit matches when it ends with an ampersand (for example 'AB&',
            // but not '&X') or equals a listed value. Rows already at 0 are skipped.
            migrationBuilder.Sql(@"
                UPDATE invoice_detail
                SET gl_account_id = 0
                WHERE (unit LIKE '%&' OR unit IN ('H', 'H0', 'H1', 'H2', 'H3', 'H4', 'H5', 'H6', 'H7', 'H8', 'H9', 'J', '*', '\', 'BP', '=A'))
	                AND gl_account_id <> 0;
	
                UPDATE work_order_detail
                SET gl_account_id = 0
                WHERE (unit LIKE '%&' OR unit IN ('H', 'H0', 'H1', 'H2', 'H3', 'H4', 'H5', 'H6', 'H7', 'H8', 'H9', 'J', '*', '\', 'BP', '=A'))
	                AND gl_account_id <> 0;
	
                UPDATE item
                SET sale_gl_account_id = 0
                WHERE (unit LIKE '%&' OR unit IN ('H', 'H0', 'H1', 'H2', 'H3', 'H4', 'H5', 'H6', 'H7', 'H8', 'H9', 'J', '*', '\', 'BP', '=A'))
	                AND sale_gl_account_id <> 0;
            ");
        }

        /// <summary>
        /// The account ids that Up set to 0 are not restored here.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "contact_type",
                table: "customer",
                newName: "mail_invoice");
        }
    }
}
