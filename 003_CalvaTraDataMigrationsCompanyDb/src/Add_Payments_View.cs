/*
 * Entity Framework Core migration that adds a PostgreSQL view over the deposit table, exposing
 * keys of the tendered_details JSON column as their own columns, and drops that view again on
 * rollback.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20221128173014_Add_Payments_View")]
    public partial class Add_Payments_View : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The ->> operator returns text, while -> keeps JSON, so amount_tendered and the two
            // flags come back as JSON values. SELECT * also keeps the raw tendered_details column.
            migrationBuilder.Sql(@"CREATE VIEW deposit_view AS
SELECT *,
    d.tendered_details ->> 'name' as name,
    d.tendered_details ->> 'remark' as remark,
    d.tendered_details ->> 'location' as location,
    d.tendered_details ->> 'operator' as operator,
    d.tendered_details ->> 'pay_type_id' as pay_type_id,
    d.tendered_details ->> 'transaction_id' as transaction_id,
    d.tendered_details -> 'amount_tendered' as amount_tendered,
    d.tendered_details -> 'is_deposit_total' as is_deposit_total,
    d.tendered_details -> 'is_batch_credit_cards' as is_batch_credit_cards
FROM deposit d", false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removes only the view; the deposit table and its rows are untouched.
            migrationBuilder.Sql("DROP VIEW deposit_view;", false);
        }
    }
}
