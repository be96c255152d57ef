/*
 * Declares an Entity Framework Core migration class with an empty public parameterless
 * constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Tax_Code_to_Rental : Migration
    {
        public Add_Tax_Code_to_Rental()
        {
        }
    }
}
