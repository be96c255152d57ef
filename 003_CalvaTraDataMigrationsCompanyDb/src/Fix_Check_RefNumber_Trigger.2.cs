using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;


#pragma warning disable IDE1006 // Naming Styles
namespace CalvaTra.DataMigrations.CompanyDb {
    public partial class Fix_Check_RefNumber_Trigger : Migration { }
}
#pragma warning restore IDE1006
