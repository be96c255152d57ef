using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class House_Cleaning_Field_Names_and_Data : Migration
    {
        public House_Cleaning_Field_Names_and_Data()
        {
        }
    }
}
