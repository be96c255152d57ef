/*
 * Adds ten nullable text columns, description0 through description9, to the job table, and
 * nullable text description and location columns to bill_detail. Down removes the same twelve
 * columns. The DbContext attribute binds this migration to CompanyDbContext, and the Migration
 * attribute supplies the id whose timestamp prefix sets its place among the other migrations. EF
 * Core's migrator calls Up when applying the migration and Down when reverting it.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;


#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220819162600_Add_BillDetail_and_Job_Fields")]
    public partial class Add_BillDetail_and_Job_Fields : Migration
    {


        /// <summary>
        /// Every added column is nullable with no default, so rows already in either table simply
        /// get NULL and the ALTER succeeds on non-empty tables. The type "text" is PostgreSQL's
        /// unbounded string type, so no length limit is enforced on these values.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The job descriptions are ten independent scalar columns rather than one array or
            // child table, so reading or writing them means naming each column from description0
            // to description9.
            migrationBuilder.AddColumn<string>(
                name: "description0",
                table: "job",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "description1",
                table: "job",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "description2",
                table: "job",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "description3",
                table: "job",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "description4",
                table: "job",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "description5",
                table: "job",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "description6",
                table: "job",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "description7",
                table: "job",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "description8",
                table: "job",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "description9",
                table: "job",
                type: "text",
                nullable: true);

            // The two bill_detail columns follow the same nullable text pattern, so existing bill
            // lines keep working with NULL description and location.
            migrationBuilder.AddColumn<string>(
                name: "description",
                table: "bill_detail",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "location",
                table: "bill_detail",
                type: "text",
                nullable: true);
        }

        /// <summary>
        /// Reverting drops each column Up created, and any text stored in them is permanently lost.
        /// The order of the drops does not matter, because no index or constraint here links one
        /// column to another.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "description0",
                table: "job");

            migrationBuilder.DropColumn(
                name: "description1",
                table: "job");

            migrationBuilder.DropColumn(
                name: "description2",
                table: "job");

            migrationBuilder.DropColumn(
                name: "description3",
                table: "job");

            migrationBuilder.DropColumn(
                name: "description4",
                table: "job");

            migrationBuilder.DropColumn(
                name: "description5",
                table: "job");

            migrationBuilder.DropColumn(
                name: "description6",
                table: "job");

            migrationBuilder.DropColumn(
                name: "description7",
                table: "job");

            migrationBuilder.DropColumn(
                name: "description8",
                table: "job");

            migrationBuilder.DropColumn(
                name: "description9",
                table: "job");

            // These drops mirror the two bill_detail additions, leaving that table as it was
            // before Up ran.
            migrationBuilder.DropColumn(
                name: "description",
                table: "bill_detail");

            migrationBuilder.DropColumn(
                name: "location",
                table: "bill_detail");
        }
    }
}
