using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(CalvaTra.Core.Configuration.Database.CompanyDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.MigrationAttribute("20221209025035_Add_Serial_Number_Fields")]
    public partial class Add_Serial_Number_Fields : Migration
    {
        /// <summary>
        /// EF Core creates migrations through reflection, so this public parameterless constructor
        /// must stay.
        /// </summary>
        public Add_Serial_Number_Fields()
        {
        }
    }
}
