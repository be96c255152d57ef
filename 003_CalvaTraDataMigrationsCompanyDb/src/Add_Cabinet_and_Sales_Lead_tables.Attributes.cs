using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [Migration("20220704114529_Add_Cabinet_and_Sales_Lead_tables")]
    [DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
    public partial class Add_Cabinet_and_Sales_Lead_tables : Migration
    {
    }
}
