/*
 * EF Core migration for the company PostgreSQL database that adds ascending btree indexes, nulls
 * last, on invoice.date and bill.control_date, and drops both on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
    [Migration("20220819151930_Add_Invoice_Date_Index")]
    public partial class Add_Invoice_Date_Index : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // IF NOT EXISTS lets this statement succeed when the invoice index already exists.
            migrationBuilder.Sql(@"
CREATE INDEX IF NOT EXISTS ix_invoice_date
ON public.invoice USING btree
(date ASC NULLS LAST)
TABLESPACE pg_default;
            ");

            migrationBuilder.Sql(@"
CREATE INDEX ix_bill_control_date
ON public.bill USING btree
(control_date ASC NULLS LAST)
TABLESPACE pg_default;
            ");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Indexes are dropped in reverse creation order, and IF EXISTS keeps rollback from
            // failing when one is absent.
            migrationBuilder.Sql(@"DROP INDEX IF EXISTS public.ix_bill_control_date;");
            migrationBuilder.Sql(@"DROP INDEX IF EXISTS public.ix_invoice_date;");
        }
    }
}
