using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
  [DbContext(typeof(CompanyDbContext))]
  [Migration("20210323144547_Report_Authorization_Fixes")]
  public partial class Report_Authorization_Fixes : Migration
  {
  }
}
