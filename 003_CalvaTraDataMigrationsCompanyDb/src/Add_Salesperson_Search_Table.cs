/*
 * Keeps a lowercase search-text copy of each salesperson row in its own table. Up creates the
 * table and a function that builds the text, fills the table from existing rows, and then adds a
 * row trigger that keeps it current. Down removes these objects in reverse order.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20221017123801_Add_Salesperson_Search_Table")]
    public partial class Add_Salesperson_Search_Table : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "salesperson_search_terms",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The trigger's upsert names this constraint, so the two names must stay in
                    // step.
                    table.PrimaryKey("pk_salesperson_search_terms", x => x.id);
                });

            // For id 'S1', name 'Ann  Lee', null phone and extension '12', this yields 's1 ann lee
            // 12', because nulls become empty strings and every run of whitespace collapses to one
            // space.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION compile_salesperson_search_terms(s salesperson) RETURNS text AS $$
BEGIN
    return LOWER(regexp_replace(
        s.id || ' ' ||
        COALESCE(s.name, '') || ' ' ||
        COALESCE(s.phone, '') || ' ' ||
        COALESCE(s.extension, ''), '\s+', ' ', 'g'));
END
$$ LANGUAGE plpgsql;
");
            // On delete, returning OLD lets the delete go ahead. Inserts and updates upsert the
            // terms built from NEW.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION salesperson_search_update() RETURNS trigger AS $$
BEGIN
    IF (TG_OP = 'DELETE') THEN
        DELETE FROM salesperson_search_terms WHERE id = OLD.id;
        RETURN OLD;
    ELSE
        INSERT INTO salesperson_search_terms(id, terms)
        VALUES (NEW.id, compile_salesperson_search_terms(NEW))
        ON CONFLICT ON CONSTRAINT pk_salesperson_search_terms
            DO
                UPDATE SET terms = compile_salesperson_search_terms(NEW)
        WHERE salesperson_search_terms.id = NEW.id;
    END IF;
    RETURN NEW;

END
$$ LANGUAGE plpgsql");
            // Existing rows are loaded here, since the trigger only covers changes made after it
            // is created.
            migrationBuilder.Sql("INSERT INTO salesperson_search_terms(id, terms) SELECT id, compile_salesperson_search_terms(t) FROM salesperson AS t;");
            migrationBuilder.Sql(@"CREATE TRIGGER salesperson_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON salesperson FOR EACH ROW EXECUTE FUNCTION salesperson_search_update();");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The trigger goes first because it depends on the function dropped next.
            migrationBuilder.Sql("DROP TRIGGER salesperson_search_update_trigger ON salesperson;");
            migrationBuilder.Sql("DROP FUNCTION salesperson_search_update();");
            migrationBuilder.Sql("DROP FUNCTION compile_salesperson_search_terms(salesperson);");
            migrationBuilder.DropTable(
                name: "salesperson_search_terms");
        }
    }
}
