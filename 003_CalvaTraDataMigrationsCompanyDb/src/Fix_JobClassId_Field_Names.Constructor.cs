/*
 * Gives this Entity Framework Core migration an empty parameterless constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Fix_JobClassId_Field_Names : Migration
    {
        public Fix_JobClassId_Field_Names()
        {
        }
    }
}
