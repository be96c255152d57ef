using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
    [Migration("20221106043028_Add_Salesperson_Commission_Table")]
    public partial class Add_Salesperson_Commission_Table : Migration
    {
    }
}
