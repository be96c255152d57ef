using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using NetTopologySuite.Geometries;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20221216203858_Add_NewCustomerId_Index_and_Fix_Invoice_Detail_GL_Accounts")]
    public partial class Add_NewCustomerId_Index_and_Fix_Invoice_Detail_GL_Accounts : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
             migrationBuilder.Sql(
                @"UPDATE invoice_detail SET gl_account_id = 0 WHERE unit LIKE '%=A%'" );
            migrationBuilder.CreateIndex(
              name: "ix_customer_new_customer_id",
              table: "customer",
              column: "new_customer_id")
              .Annotation("Npgsql:IndexInclude", new[] { "id" });
        }
                

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            
            
            migrationBuilder.DropIndex(
                name: "ix_customer_new_customer_id",
                table: "customer");
        }
    }
}
