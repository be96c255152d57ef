/*
 * Adds a required interval column "duration" to the shipments table, then sets every row present
 * at migration time to one hour; Down drops the column again.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;
using System;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220704211732_Add_Shipment_Duration")]
    public partial class Add_Shipment_Duration : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The zero default lets the non-nullable column be added while rows already exist.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "duration",
                table: "shipments",
                type: "interval",
                nullable: false,
                defaultValue: new TimeSpan(0, 0, 0, 0, 0));

            // Runs after the column exists; rows inserted later get the zero default instead.
            migrationBuilder.Sql("UPDATE shipments SET duration = '1 hours'");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops the column and every stored duration with it.
            migrationBuilder.DropColumn(
                name: "duration",
                table: "shipments");
        }
    }
}
