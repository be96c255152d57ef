using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210929114512_Statement_Reconciliation_Improvements")]
    public partial class Statement_Reconciliation_Improvements : Migration
    {
    }
}
