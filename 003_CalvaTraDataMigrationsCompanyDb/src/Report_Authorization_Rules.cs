/*
 * Changes the reports primary key from id alone to the pair id and is_custom, then creates
 * report_authorization_rules, whose rows reference a report through that pair. Up replaces the key
 * before creating the table, because the new foreign key needs the two columns to already form a
 * key on reports. Down undoes the steps in reverse order: it drops the rules table, whose foreign
 * key depends on the composite key, before restoring the single-column key.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <summary>
    /// Keys reports by id and is_custom and adds report_authorization_rules in the shape that
    /// Report_Authorization_Fixes starts from.
    /// </summary>
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210323144546_Report_Authorization_Rules")]
    public partial class Report_Authorization_Rules : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old key has to be dropped first, because the new key reuses the name pk_reports.
            migrationBuilder.DropPrimaryKey(
                name: "pk_reports",
                table: "reports");

            migrationBuilder.AddPrimaryKey(
                name: "pk_reports",
                table: "reports",
                columns: new[] { "id", "is_custom" });

            // Only report_id1 together with report_is_custom takes part in the foreign key.
            // report_id is a nullable column with no constraint, and a row whose report_id1 is
            // null references no report.
            migrationBuilder.CreateTable(
                name: "report_authorization_rules",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    report_id = table.Column<string>(type: "text", nullable: true),
                    report_is_custom = table.Column<bool>(type: "boolean", nullable: false),
                    report_id1 = table.Column<string>(type: "text", nullable: true),
                    category_id = table.Column<string>(type: "text", nullable: true),
                    user_group_id = table.Column<string>(type: "text", nullable: true),
                    user_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_report_authorization_rules", x => x.id);
                    // Restrict blocks deleting a report while any rule still references it.
                    table.ForeignKey(
                        name: "fk_report_authorization_rules_reports_report_id1_report_is_cus",
                        columns: x => new { x.report_id1, x.report_is_custom },
                        principalTable: "reports",
                        principalColumns: new[] { "id", "is_custom" },
                        onDelete: ReferentialAction.Restrict);
                });

            // This index covers the foreign key columns, so finding a report's rules does not need
            // a table scan.
            migrationBuilder.CreateIndex(
                name: "ix_report_authorization_rules_report_id1_report_is_custom",
                table: "report_authorization_rules",
                columns: new[] { "report_id1", "report_is_custom" });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The rules table is dropped first, because its foreign key references the composite
            // key that is removed next.
            migrationBuilder.DropTable(
                name: "report_authorization_rules");

            migrationBuilder.DropPrimaryKey(
                name: "pk_reports",
                table: "reports");

            // Restoring the key on id alone works only if no two reports share an id with
            // different is_custom values when Down runs.
            migrationBuilder.AddPrimaryKey(
                name: "pk_reports",
                table: "reports",
                column: "id");
        }
    }
}
