/*
 * EF Core migration for the company database that adds the label IMEI to the PostgreSQL enum
 * item_serialization_mode, and removes it again on rollback. Each direction changes only
 * database-level Npgsql annotations: Annotation gives the target label list and OldAnnotation the
 * list it replaces.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;

[DbContext(typeof(CompanyDbContext))]
[Migration("20231130173338_Update_Item_Serialization_Mode")]
public partial class Update_Item_Serialization_Mode : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Appends IMEI after the two existing labels.
        migrationBuilder.AlterDatabase()
            .Annotation("Npgsql:Enum:item_serialization_mode", "NotRequired,SerialNumber,IMEI")
            .OldAnnotation("Npgsql:Enum:item_serialization_mode", "NotRequired,SerialNumber");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Swaps the two lists used in Up, giving back the two-label enum.
        migrationBuilder.AlterDatabase()
            .Annotation("Npgsql:Enum:item_serialization_mode", "NotRequired,SerialNumber")
            .OldAnnotation("Npgsql:Enum:item_serialization_mode", "NotRequired,SerialNumber,IMEI");
    }
}
