#nullable disable

using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20230217184618_Fix_Consolidated_Account_Reporting")]
    public partial class Fix_Consolidated_Account_Reporting : Migration
    {
    }
}
