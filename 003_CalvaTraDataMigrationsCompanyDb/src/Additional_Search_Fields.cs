/*
 * Migration for the company database on PostgreSQL. Up first queues a Reindex row in the search
 * queue for each invoice and work order that has none, and switches user triggers on the queue
 * table off around those two inserts. It then adds a trigram GIN index on the terms column of
 * eight search-term tables. Last, it renames scale_ticket_outbound.spare1 to gross_bushels and
 * converts it from text to numeric(28,2). Down drops the same eight indexes and reverses the
 * rename and the type change.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;
using CalvaTra.Core.Configuration.Database.Models;
#pragma warning disable 1591

namespace CalvaTra.DataMigrations.CompanyDb
{
  [DbContext(typeof(CompanyDbContext))]
  [Migration("20230621183030_Additional_Search_Fields")]
  public partial class Additional_Search_Fields : Migration
  {

    /// <summary>
    /// Steps run in the order written: the trigger disable must come before the inserts and the
    /// enable after them, so user triggers on the queue table do not fire for the bulk rows. Each
    /// insert's join to the configuration table does not depend on the entity row, so it is all or
    /// nothing. If a configuration row with that id, module search, namespace index and key fields
    /// exists, nothing is queued. Otherwise, with 3 invoices of which one already has a queue row,
    /// 2 rows are inserted.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
      // disable triggers before adding to the search queue
      migrationBuilder.Sql($@"ALTER TABLE search.{Search_QueueModel.TableName} DISABLE TRIGGER USER");

      // add v3 invoices without a record in the search queue
      // this additional_search_fields only involve INVOICES & WORK_ORDERS
      migrationBuilder.Sql($@"INSERT INTO search.{Search_QueueModel.TableName} (table_name, action, entity_id)
SELECT 'invoice', 'Reindex', i.id
FROM public.invoice i
    LEFT JOIN search.{Search_QueueModel.TableName} q ON q.table_name = 'invoice' and q.entity_id = i.id::TEXT
    LEFT JOIN public.{ConfigurationModel.TableName} c ON c.id = 'invoice' and c.module = 'search' AND c.namespace = 'index' AND c.key = 'fields'
WHERE q.entity_id IS NULL AND c.id IS NULL");

      // add v3 work orders without a record in the search queue
      migrationBuilder.Sql($@"INSERT INTO search.{Search_QueueModel.TableName} (table_name, action, entity_id)
SELECT 'work_order', 'Reindex', w.id
FROM public.work_order w
         LEFT JOIN search.{Search_QueueModel.TableName} q ON q.table_name = 'work_order' and q.entity_id = w.id::TEXT
         LEFT JOIN public.{ConfigurationModel.TableName} c
                   ON c.id = 'work_order' and c.module = 'search' AND c.namespace = 'index' AND c.key = 'fields'
WHERE q.entity_id IS NULL AND c.id IS NULL");

      // enable triggers after adding all the v3 invoices and work orders to the search queue
      migrationBuilder.Sql($@"ALTER TABLE search.{Search_QueueModel.TableName} ENABLE TRIGGER USER");

      // add search related indexes
      migrationBuilder.CreateIndex(
        name: $"ix_{ZipCodeSearchTermModel.TableName}_terms",
        schema: "search",
        table: ZipCodeSearchTermModel.TableName,
        column: "terms")
        .Annotation("Npgsql:IndexMethod", "gin")
        .Annotation("Npgsql:IndexOperators", new[] {"gin_trgm_ops"});

      // The gin_trgm_ops operator class comes from the pg_trgm extension, which must already be
      // installed; a trigram index lets LIKE and ILIKE substring searches on terms use the index.
      migrationBuilder.CreateIndex(
        name: $"ix_{WorkOrderSearchTermModel.TableName}_terms",
        schema: "search",
        table: WorkOrderSearchTermModel.TableName,
        column: "terms")
        .Annotation("Npgsql:IndexMethod", "gin")
        .Annotation("Npgsql:IndexOperators", new[] {"gin_trgm_ops"});

      migrationBuilder.CreateIndex(
        name: $"ix_{VendorSearchTermModel.TableName}_terms",
        schema: "search",
        table: VendorSearchTermModel.TableName,
        column: "terms")
        .Annotation("Npgsql:IndexMethod", "gin")
        .Annotation("Npgsql:IndexOperators", new[] {"gin_trgm_ops"});

      migrationBuilder.CreateIndex(
        name: $"ix_{SalespersonSearchTermModel.TableName}_terms",
        schema: "search",
        table: SalespersonSearchTermModel.TableName,
        column: "terms")
        .Annotation("Npgsql:IndexMethod", "gin")
        .Annotation("Npgsql:IndexOperators", new[] {"gin_trgm_ops"});

      migrationBuilder.CreateIndex(
        name: $"ix_{NameSearchTermModel.TableName}_terms",
        schema: "search",
        table: NameSearchTermModel.TableName,
        column: "terms")
        .Annotation("Npgsql:IndexMethod", "gin")
        .Annotation("Npgsql:IndexOperators", new[] {"gin_trgm_ops"});

      migrationBuilder.CreateIndex(
        name: $"ix_{InvoiceSearchTermModel.TableName}_terms",
        schema: "search",
        table: InvoiceSearchTermModel.TableName,
        column: "terms")
        .Annotation("Npgsql:IndexMethod", "gin")
        .Annotation("Npgsql:IndexOperators", new[] {"gin_trgm_ops"});

      migrationBuilder.CreateIndex(
        name: $"ix_{EmployeeSearchTermModel.TableName}_terms",
        schema: "search",
        table: EmployeeSearchTermModel.TableName,
        column: "terms")
        .Annotation("Npgsql:IndexMethod", "gin")
        .Annotation("Npgsql:IndexOperators", new[] {"gin_trgm_ops"});

      // Each index name follows ix_<table>_terms, and Down rebuilds the same names to drop them,
      // so a change here must be mirrored there.
      migrationBuilder.CreateIndex(
        name: $"ix_{CustomerSearchTermModel.TableName}_terms",
        schema: "search",
        table: CustomerSearchTermModel.TableName,
        column: "terms")
        .Annotation("Npgsql:IndexMethod", "gin")
        .Annotation("Npgsql:IndexOperators", new[] {"gin_trgm_ops"});

      // rename scale_ticket_outbound.spare1 to gross_bushels
      migrationBuilder.RenameColumn("spare1", Outbound.TableName, "gross_bushels");

      // update the scale_ticket_outbound.gross_bushels (was spare1) from text to numeric(28,2)
      migrationBuilder.Sql($@"ALTER TABLE scale_ticket_outbound ALTER COLUMN gross_bushels TYPE numeric(28, 2) USING gross_bushels::numeric(28,2)");

    }

    /// <summary>
    /// Indexes are dropped first, then the column change is reversed; the search queue and its
    /// triggers are left as they are.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
      // DropIndex needs the exact name and schema built in Up; a mismatch makes the drop fail.
      migrationBuilder.DropIndex(name: $"ix_{ZipCodeSearchTermModel.TableName}_terms", schema:"search", table: ZipCodeSearchTermModel.TableName);
      migrationBuilder.DropIndex(name: $"ix_{WorkOrderSearchTermModel.TableName}_terms", schema:"search", table: WorkOrderSearchTermModel.TableName);
      migrationBuilder.DropIndex(name: $"ix_{VendorSearchTermModel.TableName}_terms", schema:"search", table: VendorSearchTermModel.TableName);
      migrationBuilder.DropIndex(name: $"ix_{SalespersonSearchTermModel.TableName}_terms", schema:"search", table: SalespersonSearchTermModel.TableName);
      migrationBuilder.DropIndex(name: $"ix_{NameSearchTermModel.TableName}_terms", schema:"search", table: NameSearchTermModel.TableName);
      migrationBuilder.DropIndex(name: $"ix_{InvoiceSearchTermModel.TableName}_terms", schema:"search", table: InvoiceSearchTermModel.TableName);
      migrationBuilder.DropIndex(name: $"ix_{EmployeeSearchTermModel.TableName}_terms", schema:"search", table: EmployeeSearchTermModel.TableName);
      migrationBuilder.DropIndex(name: $"ix_{CustomerSearchTermModel.TableName}_terms", schema:"search", table: CustomerSearchTermModel.TableName);

      // The rename must run before the type change, because the following ALTER addresses the
      // column as spare1. Up's cast fails the migration on any text that is not a number, and it
      // rounds to two decimals, so '12.345' became 12.35. Converting back gives '12.35', not the
      // text held before Up.
      migrationBuilder.RenameColumn("gross_bushels", Outbound.TableName, "spare1");

      // update the scale_ticket_outbound.spare1 (was gross_bushels) from numeric back to text
      migrationBuilder.Sql($@"ALTER TABLE scale_ticket_outbound ALTER COLUMN spare1 TYPE text");
    }

  }
}
