/*
 * Reshapes the PostgreSQL table report_authorization_rules for CompanyDbContext. Up removes the
 * report_id1 link to reports, adds the timestamp, soft-delete and row-version columns, and then
 * indexes and links report_id with report_is_custom to the composite key of reports. Down undoes
 * these steps in reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210323144547_Report_Authorization_Fixes")]
    public partial class Report_Authorization_Fixes : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint and the index both depend on report_id1, so they are dropped before
            // that column.
            migrationBuilder.DropForeignKey(
                name: "fk_report_authorization_rules_reports_report_id1_report_is_cus",
                table: "report_authorization_rules");

            migrationBuilder.DropIndex(
                name: "ix_report_authorization_rules_report_id1_report_is_custom",
                table: "report_authorization_rules");

            migrationBuilder.DropColumn(
                name: "report_id1",
                table: "report_authorization_rules");

            // Rows that already exist get 0001-01-01 here, since the column is non-null and has no
            // other default.
            migrationBuilder.AddColumn<DateTime>(
                name: "added",
                table: "report_authorization_rules",
                type: "timestamp without time zone",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            // Existing rules start as not deleted (false).
            migrationBuilder.AddColumn<bool>(
                name: "is_deleted",
                table: "report_authorization_rules",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // The column is nullable, so existing rows can stay without a value. rowVersion marks
            // it as the concurrency token in the model.
            migrationBuilder.AddColumn<byte[]>(
                name: "row_version",
                table: "report_authorization_rules",
                type: "bytea",
                rowVersion: true,
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "updated",
                table: "report_authorization_rules",
                type: "timestamp without time zone",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            // The index is created before the foreign key on the same two columns, so lookups on
            // the constraint can use it.
            migrationBuilder.CreateIndex(
                name: "ix_report_authorization_rules_report_id_report_is_custom",
                table: "report_authorization_rules",
                columns: new[] { "report_id", "report_is_custom" });

            // Restrict blocks deleting a report, matched on both id and is_custom, while rules
            // still point at it.
            migrationBuilder.AddForeignKey(
                name: "fk_report_authorization_rules_reports_report_id_report_is_cust",
                table: "report_authorization_rules",
                columns: new[] { "report_id", "report_is_custom" },
                principalTable: "reports",
                principalColumns: new[] { "id", "is_custom" },
                onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped first because it uses the index that is removed next.
            migrationBuilder.DropForeignKey(
                name: "fk_report_authorization_rules_reports_report_id_report_is_cust",
                table: "report_authorization_rules");

            migrationBuilder.DropIndex(
                name: "ix_report_authorization_rules_report_id_report_is_custom",
                table: "report_authorization_rules");

            // Rolling back throws away the values stored in these four columns.
            migrationBuilder.DropColumn(
                name: "added",
                table: "report_authorization_rules");

            migrationBuilder.DropColumn(
                name: "is_deleted",
                table: "report_authorization_rules");

            migrationBuilder.DropColumn(
                name: "row_version",
                table: "report_authorization_rules");

            migrationBuilder.DropColumn(
                name: "updated",
                table: "report_authorization_rules");

            // report_id1 comes back empty, so every existing row gets null. Nothing copies
            // report_id into it.
            migrationBuilder.AddColumn<string>(
                name: "report_id1",
                table: "report_authorization_rules",
                type: "text",
                nullable: true,
                defaultValue: null);

            migrationBuilder.CreateIndex(
                name: "ix_report_authorization_rules_report_id1_report_is_custom",
                table: "report_authorization_rules",
                columns: new[] { "report_id1", "report_is_custom" });

            // The old constraint is rebuilt after its index and column exist, in the reverse order
            // of Up.
            migrationBuilder.AddForeignKey(
                name: "fk_report_authorization_rules_reports_report_id1_report_is_cus",
                table: "report_authorization_rules",
                columns: new[] { "report_id1", "report_is_custom" },
                principalTable: "reports",
                principalColumns: new[] { "id", "is_custom" },
                onDelete: ReferentialAction.Restrict);
        }
    }
}
