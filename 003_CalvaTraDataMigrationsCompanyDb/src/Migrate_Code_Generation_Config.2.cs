using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220729170629_Migrate_Code_Generation_Config")]
    public partial class Migrate_Code_Generation_Config : Migration
    {
    }
}
