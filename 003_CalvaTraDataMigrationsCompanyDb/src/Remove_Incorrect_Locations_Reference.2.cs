/*
 * Schema migration for CompanyDbContext that removes the links making Locations.Guid and
 * Staff_Logins.Guid point at StaffMembers.Guid, and drops the Locations primary key. Up removes
 * both foreign keys and then the key. Down rebuilds them in reverse order: the key first, then the
 * two cascading foreign keys.
 */
using CalvaTra.DataModels.Json.Memberships;
using CalvaTra.DataModels.Json.Patients;
using CalvaTra.DataModels.Misc;
using CalvaTra.DataModels.Models.Authentication;
using CalvaTra.DataModels.Models.Company;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using System.Text.Json;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <summary>
    /// EF Core applies migrations in the order of this id's timestamp prefix and records the id in
    /// its history table.
    /// </summary>
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20240103013211_Remove_Incorrect_Locations_Reference")]
    public class Remove_Incorrect_Locations_Reference : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Removes the link that made each Locations row require a StaffMembers row with the
            // same Guid.
            migrationBuilder.DropForeignKey(
                name: "FK_Locations_StaffMembers_Guid",
                schema: "public",
                table: "Locations");

            // The same link on Staff_Logins.Guid is removed, so logins no longer need a matching
            // staff member.
            migrationBuilder.DropForeignKey(
                name: "FK_Staff_Logins_StaffMembers_Guid",
                schema: "public",
                table: "Staff_Logins");

            // With no key left, Locations may hold duplicate Guid values, and Down would then fail
            // here.
            migrationBuilder.DropPrimaryKey(
                name: "PK_Locations",
                schema: "public",
                table: "Locations");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddPrimaryKey(
                name: "PK_Locations",
                schema: "public",
                table: "Locations",
                column: "Guid");

            // With Cascade, deleting a staff member also deletes the login that shares its Guid.
            migrationBuilder.AddForeignKey(
                name: "FK_Staff_Logins_StaffMembers_Guid",
                schema: "public",
                table: "Staff_Logins",
                column: "Guid",
                principalSchema: "public",
                principalTable: "StaffMembers",
                principalColumn: "Guid",
                onDelete: ReferentialAction.Cascade);

            // Down fails if any Locations Guid has no matching StaffMembers row.
            migrationBuilder.AddForeignKey(
                name: "FK_Locations_StaffMembers_Guid",
                schema: "public",
                table: "Locations",
                column: "Guid",
                principalSchema: "public",
                principalTable: "StaffMembers",
                principalColumn: "Guid",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
