using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
    [Migration("20200507150417_Rename_Available0_to_CashFlowType")]
    public partial class Rename_Available0_to_CashFlowType : Migration
    {
    }
}
