/*
 * EF Core migration for the company database that uses raw SQL to redefine the PostgreSQL trigger
 * function invoice_delivery_date.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211012132240_Fix_Delivery_Date_Trigger")]
    public partial class Fix_Delivery_Date_Trigger : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
			// Clears every invoice_dates row for the invoice, then adds one 'Delivery' row whose
			// start and end both equal new.delivery_date, but only when that date is not null.
			// Returning new lets the row write go ahead.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION invoice_delivery_date() RETURNS TRIGGER
AS
$BODY$
BEGIN
	DELETE FROM invoice_dates WHERE invoice_id = new.id;
	IF new.delivery_date IS NOT null THEN
	INSERT INTO invoice_dates(
	id, added, is_deleted, updated, invoice_id, type, start_date, end_date)
	VALUES (uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date); END IF;
   RETURN new;
END;
$BODY$
LANGUAGE plpgsql;
");

        }

        /// <summary>
        /// Empty, so rolling back keeps the redefined function.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
