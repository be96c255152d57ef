/*
 * Queues re-indexing for search entries that look corrupted, across ten search term tables. Each
 * statement selects the rows whose terms text does not contain the row's own id, and inserts an
 * UPDATE entry for that entity into search.search_queue. ON CONFLICT DO NOTHING makes PostgreSQL
 * skip any insert that would break a unique or exclusion constraint on the queue, so existing
 * queue entries don't abort the migration.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20240201220245_Fix_Corrupted_Search_Indexes")]
    public partial class Fix_Corrupted_Search_Indexes : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The id is joined to the % wildcards as text, and ILIKE matches without regard to
            // case. For example, a row with id 42 and terms 'acme corp' is queued. A row whose
            // terms contain '1420' counts as intact, because 42 appears inside that text.
            migrationBuilder.Sql(@"insert into search.search_queue (table_name, action, entity_id) 
SELECT 'customer', 'UPDATE', id
FROM search.customer_search_terms
WHERE terms NOT ILIKE '%' || id || '%'
ON CONFLICT DO NOTHING;");

            // Each later statement repeats the same check with a different table_name label and
            // source table.
            migrationBuilder.Sql(@"insert into search.search_queue (table_name, action, entity_id) 
SELECT 'employee', 'UPDATE', id
FROM search.employee_search_terms
WHERE terms NOT ILIKE '%' || id || '%'
ON CONFLICT DO NOTHING;");

            migrationBuilder.Sql(@"insert into search.search_queue (table_name, action, entity_id) 
SELECT 'invoice', 'UPDATE', id
FROM search.invoice_search_terms
WHERE terms NOT ILIKE '%' || id || '%'
ON CONFLICT DO NOTHING;");

            migrationBuilder.Sql(@"insert into search.search_queue (table_name, action, entity_id) 
SELECT 'name', 'UPDATE', id
FROM search.name_search_terms
WHERE terms NOT ILIKE '%' || id || '%'
ON CONFLICT DO NOTHING;");

            migrationBuilder.Sql(@"insert into search.search_queue (table_name, action, entity_id) 
SELECT 'salesperson', 'UPDATE', id
FROM search.salesperson_search_terms
WHERE terms NOT ILIKE '%' || id || '%'
ON CONFLICT DO NOTHING;");

            migrationBuilder.Sql(@"insert into search.search_queue (table_name, action, entity_id) 
SELECT 'vendor', 'UPDATE', id
FROM search.vendor_search_terms
WHERE terms NOT ILIKE '%' || id || '%'
ON CONFLICT DO NOTHING;");

            migrationBuilder.Sql(@"insert into search.search_queue (table_name, action, entity_id) 
SELECT 'work_order', 'UPDATE', id
FROM search.work_order_search_terms
WHERE terms NOT ILIKE '%' || id || '%'
ON CONFLICT DO NOTHING;");

            migrationBuilder.Sql(@"insert into search.search_queue (table_name, action, entity_id) 
SELECT 'zip_code', 'UPDATE', id
FROM search.zip_code_search_terms
WHERE terms NOT ILIKE '%' || id || '%'
ON CONFLICT DO NOTHING;");

            migrationBuilder.Sql(@"insert into search.search_queue (table_name, action, entity_id) 
SELECT 'purchase_order', 'UPDATE', id
FROM search.purchase_order_search_terms
WHERE terms NOT ILIKE '%' || id || '%'
ON CONFLICT DO NOTHING;");

            migrationBuilder.Sql(@"insert into search.search_queue (table_name, action, entity_id) 
SELECT 'item', 'UPDATE', id
FROM search.item_search_terms
WHERE terms NOT ILIKE '%' || id || '%'
ON CONFLICT DO NOTHING;");

        }

        /// <summary>
        /// Rolling back leaves in place every queue row inserted by Up.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}
