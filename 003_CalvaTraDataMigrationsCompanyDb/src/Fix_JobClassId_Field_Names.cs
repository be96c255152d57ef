/*
 * EF Core migration for the company database that renames the work_class column to job_class_id in
 * both the time_card_detail and job tables, while Down renames them back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

#nullable disable // Microsoft EF Migrations use nullable in a way that is incompatiable with this setting

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210906155735_Fix_JobClassId_Field_Names")]
    public partial class Fix_JobClassId_Field_Names : Migration
    {
        /// <summary>
        /// Uses renames rather than drop and add, so the values already stored in each column are
        /// kept.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "work_class",
                table: "time_card_detail",
                newName: "job_class_id");

            migrationBuilder.RenameColumn(
                name: "work_class",
                table: "job",
                newName: "job_class_id");
        }

        /// <summary>
        /// Undoes Up on both tables, so rolling back this migration brings back the work_class
        /// column names.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "job_class_id",
                table: "time_card_detail",
                newName: "work_class");

            migrationBuilder.RenameColumn(
                name: "job_class_id",
                table: "job",
                newName: "work_class");
        }
    }
}
