using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;


#pragma warning disable IDE1006 // Naming Styles
namespace CalvaTra.DataMigrations.CompanyDb {
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211008145031_Fix_Check_RefNumber_Trigger")]
    public partial class Fix_Check_RefNumber_Trigger : Migration { }
}
#pragma warning restore IDE1006
