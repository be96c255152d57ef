using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200612153026_House_Cleaning_Field_Names_and_Data")]
    public partial class House_Cleaning_Field_Names_and_Data : Migration
    {
        public House_Cleaning_Field_Names_and_Data()
        {
        }
    }
}
