using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Update_Financial_Report_Functions : Migration
    {
    }
}
