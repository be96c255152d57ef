/*
 * An Entity Framework Core migration for CompanyDbContext that replaces the single charge on
 * rental surcharges with a price, a decimal quantity and an optional tax mode, and gives rental
 * details a two-decimal price and a quantity. Up applies these changes and Down reverses them,
 * dropping the new columns before restoring the old types and the charge column. Down cannot bring
 * back earlier charge values.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    using CalvaTra.Core.Configuration.Database;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;

    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200325180924_Extend_Rental_Surcharge")]
    public partial class Extend_Rental_Surcharge : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            #region Rental Surcharge

            // Charge values are discarded here, not copied into the new price column.
            migrationBuilder.DropColumn(
                name: "charge",
                table: "rental_surcharges");

            // Widening int to decimal keeps existing quantities, so 3 becomes 3.
            migrationBuilder.AlterColumn<decimal>(
                name: "quantity",
                table: "rental_surcharges",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "integer");

            // The zero default gives existing rows a value, which the non-null constraint
            // requires.
            migrationBuilder.AddColumn<decimal>(
                name: "price",
                table: "rental_surcharges",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            // Nullable, so existing rows simply get null.
            migrationBuilder.AddColumn<string>(
                name: "tax_mode",
                table: "rental_surcharges",
                nullable: true);

            #endregion

            #region Rental Quotation Detail

            // Existing prices with more than two decimal places are rounded to fit numeric(28,2).
            migrationBuilder.AlterColumn<decimal>(
                name: "price",
                table: "rental_details",
                type: "numeric(28,2)",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            migrationBuilder.AddColumn<decimal>(
                name: "quantity",
                table: "rental_details",
                nullable: false,
                defaultValue: 0m);

            // Must run after the column is added: existing rows get the default 0, and this sets
            // every row to 1.
            migrationBuilder.Sql("UPDATE rental_details SET quantity = 1;");

            #endregion
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            #region Rental Surcharge

            migrationBuilder.DropColumn(
                name: "price",
                table: "rental_surcharges");

            migrationBuilder.DropColumn(
                name: "tax_mode",
                table: "rental_surcharges");

            #endregion

            #region Rental Quotation Detail

            migrationBuilder.DropColumn(
                name: "quantity",
                table: "rental_details");

            #endregion

            #region Rental Surcharge

            // Fractional quantities lose their fraction when cast back to integer.
            migrationBuilder.AlterColumn<int>(
                name: "quantity",
                table: "rental_surcharges",
                type: "integer",
                nullable: false,
                oldClrType: typeof(decimal));

            // Re-added charge is 0 on every row because the original values were dropped in Up.
            migrationBuilder.AddColumn<decimal>(
                name: "charge",
                table: "rental_surcharges",
                type: "numeric",
                nullable: false,
                defaultValue: 0m);

            #endregion

            #region Rental Quotation Detail

            migrationBuilder.AlterColumn<decimal>(
                name: "price",
                table: "rental_details",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(28,2)");

            #endregion
        }
    }
}
