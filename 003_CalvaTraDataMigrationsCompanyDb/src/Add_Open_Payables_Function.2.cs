using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataMigrations;
using CalvaTra.DataMigrations.CompanyDb;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200603122636_Add_Open_Payables_Function")]
    public partial class Add_Open_Payables_Function : Migration
    {
        /// <summary>
        /// EF Core creates migrations through reflection, so this public parameterless constructor
        /// must stay.
        /// </summary>
        public Add_Open_Payables_Function()
        {
        }
    }
}
