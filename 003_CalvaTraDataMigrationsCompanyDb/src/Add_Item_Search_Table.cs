/*
 * EF Core migration for the company database that adds the search.item_search_terms table with a
 * trigram GIN index on its terms column. It then attaches a trigger to item that calls
 * search.search_queue_push() and queues a Reindex entry for every existing item row. Down removes
 * the trigger and the table.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataMigrations.Lib;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20231020122410_Add_Item_Search_Table")]
    public partial class Add_Item_Search_Table : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "item_search_terms",
                schema: "search",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_item_search_terms", x => x.id);
                });

            // gin_trgm_ops comes from the pg_trgm extension, so that extension must already exist
            // in the database. The index lets LIKE, ILIKE and similarity searches on terms use
            // trigram matching.
            migrationBuilder.CreateIndex(
                name: "ix_item_search_terms_terms",
                schema: "search",
                table: "item_search_terms",
                column: "terms")
                .Annotation("Npgsql:IndexMethod", "gin")
                .Annotation("Npgsql:IndexOperators", new[] { "gin_trgm_ops" });

            migrationBuilder.Sql(@"CREATE TRIGGER item_search_update_trigger 
AFTER INSERT OR UPDATE OR DELETE
ON item FOR EACH ROW EXECUTE FUNCTION search.search_queue_push()");

            migrationBuilder.DisableTriggers();

            // ON CONFLICT DO NOTHING skips any row that would break a unique constraint on
            // search_queue instead of failing the migration.
            migrationBuilder.Sql(@"INSERT INTO search.search_queue (table_name, action, entity_id) 
SELECT 'item', 'Reindex', id FROM public.item
ON CONFLICT DO NOTHING");

            migrationBuilder.EnableTriggers();
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Queue rows added by Up remain in search.search_queue.
            migrationBuilder.Sql("DROP TRIGGER item_search_update_trigger ON item;");

            migrationBuilder.DropTable(
                name: "item_search_terms",
                schema: "search");
        }
    }
}
