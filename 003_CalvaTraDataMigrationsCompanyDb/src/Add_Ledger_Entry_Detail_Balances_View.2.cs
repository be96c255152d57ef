using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20240105230722_Add_Ledger_Entry_Detail_Balances_View")]
    public partial class Add_Ledger_Entry_Detail_Balances_View : Migration
    {
    }
}
