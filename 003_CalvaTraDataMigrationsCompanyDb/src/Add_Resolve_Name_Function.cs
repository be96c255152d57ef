/*
 * Migration for the company database that adds a PostgreSQL function, resolve_name, which reorders
 * comma-separated names, and links rental_details.item_id to item.id with an index and a foreign
 * key.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200227171441_Add_Resolve_Name_Function")]
    public partial class Add_Resolve_Name_Function : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // For example, 'Smith, John' becomes 'John Smith'; with no comma the second part is
            // empty, so 'Smith' stays 'Smith' after the outer TRIM. STRICT returns null for null
            // input.
            migrationBuilder.Sql(@"CREATE OR REPLACE FUNCTION public.resolve_name(name text) RETURNS text LANGUAGE 'sql' IMMUTABLE STRICT AS $BODY$ SELECT TRIM(TRIM(SPLIT_PART(name, ',', 2)) || ' ' || TRIM(SPLIT_PART(name, ',', 1))); $BODY$;");

            migrationBuilder.CreateIndex(
                name: "ix_rental_details_item_id",
                table: "rental_details",
                column: "item_id");

            // Restrict makes deleting an item that rental_details rows still reference fail.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_details_item_item_id",
                table: "rental_details",
                column: "item_id",
                principalTable: "item",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict,
                onUpdate: ReferentialAction.NoAction);
        }

        /// <summary>
        /// Undoes Up in reverse order, dropping the foreign key before the index.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "fk_rental_details_item_item_id",
                table: "rental_details");

            migrationBuilder.DropIndex(
                name: "ix_rental_details_item_id",
                table: "rental_details");
        }
    }
}
