/*
 * Adds a required boolean was_viewed column to sms_messages for the CompanyDbContext schema, and
 * Down removes it again.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200303185222_Add_SMS_Viewed_Field")]
    public partial class Add_SMS_Viewed_Field : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default gives rows that already exist a value, which the non-nullable
            // column requires.
            migrationBuilder.AddColumn<bool>(
                name: "was_viewed",
                table: "sms_messages",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards the stored flags, so reapplying Up resets every row to
            // false.
            migrationBuilder.DropColumn(
                name: "was_viewed",
                table: "sms_messages");
        }
    }
}
