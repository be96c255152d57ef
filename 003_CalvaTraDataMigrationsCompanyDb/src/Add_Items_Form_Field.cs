/*
 * Entity Framework Core migration for the company database context that adds a nullable jsonb
 * "forms" column to the "item" table in Up and drops it again in Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;


#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(Core.Configuration.Database.CompanyDbContext))]
    [Migration("20231107204556_Add_Items_Form_Field")]
    
    public partial class Add_Items_Form_Field : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing item rows receive null and no default value is
            // needed.
            migrationBuilder.AddColumn<string>(
                name: "forms",
                table: "item",
                type: "jsonb",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up; any data already stored in "forms" is lost when the column is dropped.
            migrationBuilder.DropColumn(
                name: "forms",
                table: "item");
        }
    }
}
