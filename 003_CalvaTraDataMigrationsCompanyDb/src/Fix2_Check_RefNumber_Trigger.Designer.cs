using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211008174644_Fix2_Check_RefNumber_Trigger")]
    public partial class Fix2_Check_RefNumber_Trigger : Migration
    {
    }
}
