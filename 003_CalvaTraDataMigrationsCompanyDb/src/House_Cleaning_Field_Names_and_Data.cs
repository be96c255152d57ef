/*
 * An Entity Framework Core migration for the company database context that renames two columns and
 * adds a non-null boolean is_custom column to four report tables. Down undoes both changes, so the
 * schema returns to its earlier shape.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200612153026_House_Cleaning_Field_Names_and_Data")]
    public partial class House_Cleaning_Field_Names_and_Data : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming keeps the column's existing data, unlike a drop and add.
            migrationBuilder.RenameColumn(name: "prior_bough_quantity", table: "item_posted", newName: "prior_bought_quantity");
            migrationBuilder.RenameColumn(name: "customer_type", table: "system_setup", newName: "customer_type_id");

            // Because the column is non-nullable, existing rows need a value, so defaultValue
            // false fills every current row with false.
            migrationBuilder.AddColumn<bool>(name: "is_custom", table: "reports", nullable: false, defaultValue: false);
            migrationBuilder.AddColumn<bool>(name: "is_custom", table: "report_stylesheets", nullable: false, defaultValue: false);
            migrationBuilder.AddColumn<bool>(name: "is_custom", table: "report_category_links", nullable: false, defaultValue: false);
            migrationBuilder.AddColumn<bool>(name: "is_custom", table: "report_categories", nullable: false, defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards any is_custom values stored since Up ran.
            migrationBuilder.DropColumn(name: "is_custom", table: "reports");
            migrationBuilder.DropColumn(name: "is_custom", table: "report_stylesheets");
            migrationBuilder.DropColumn(name: "is_custom", table: "report_category_links");
            migrationBuilder.DropColumn(name: "is_custom", table: "report_categories");

            // These renames restore the old column names with their data kept.
            migrationBuilder.RenameColumn(name: "prior_bought_quantity", table: "item_posted", newName: "prior_bough_quantity");
            migrationBuilder.RenameColumn(name: "customer_type_id", table: "system_setup", newName: "customer_type");
        }
    }
}
