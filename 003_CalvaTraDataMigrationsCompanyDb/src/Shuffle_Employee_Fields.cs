/*
 * Moves employee data between columns: Up renames columns each to a new name and retypes one, then
 * an UPDATE copies values so phone and workman_comp_id keep their earlier data; Down copies back
 * before reversing.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200513155949_Shuffle_Employee_Fields")]
    public partial class Shuffle_Employee_Fields : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each rename needs its new name free, so phone becomes email before workman_comp_id
            // becomes phone.
            migrationBuilder.RenameColumn(
                name: "phone",
                table: "employee",
                newName: "email");

            migrationBuilder.RenameColumn(
                name: "workman_comp_id",
                table: "employee",
                newName: "phone");

            // Retyped to text so it can take the copied workman_comp_id values.
            migrationBuilder.AlterColumn<string>(
                name: "apprentice_rate",
                table: "employee",
                type: "text",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(28,2)");

            migrationBuilder.RenameColumn(
                name: "apprentice_rate",
                table: "employee",
                newName: "workman_comp_id");

            // Right-hand sides read pre-update values, so email and phone both end up with the
            // earlier phone values.
            migrationBuilder.Sql(
                "UPDATE employee SET workman_comp_id = phone, phone = email;"
            );
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // '0.00' makes every row castable to numeric below.
            migrationBuilder.Sql("UPDATE employee SET email = phone, phone = workman_comp_id, workman_comp_id = '0.00';");

            migrationBuilder.RenameColumn(
                name: "workman_comp_id",
                table: "employee",
                newName: "apprentice_rate");

            // The `::numeric` cast in USING converts the text values, which the PostgreSQL-style
            // syntax needs.
            migrationBuilder.Sql("ALTER TABLE employee ALTER COLUMN apprentice_rate TYPE numeric(28,2) USING (apprentice_rate::numeric)");

            migrationBuilder.RenameColumn(
                name: "phone",
                table: "employee",
                newName: "workman_comp_id");

            migrationBuilder.RenameColumn(
                name: "email",
                table: "employee",
                newName: "phone");
        }
    }
}
