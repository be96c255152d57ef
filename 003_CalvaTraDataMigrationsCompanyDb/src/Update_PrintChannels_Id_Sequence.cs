/*
 * EF Core migration for CompanyDbContext that realigns the PostgreSQL sequence behind
 * print_channels ids with the table's highest id.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20230901142528_Update_PrintChannels_Id_Sequence")]
    public partial class Update_PrintChannels_Id_Sequence : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Passing true makes the next nextval return one more than the set value, so with
            // MAX(id) = 10 the sequence becomes 11 and the next new id is 12.
            migrationBuilder.Sql("SELECT setval('public.print_channels_id_seq', (SELECT MAX(id) + 1 FROM print_channels), true);");
        }
        
        /// <summary>
        /// Rolling back leaves the sequence where Up put it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            
        }
    }
}
