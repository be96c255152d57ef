/*
 * Declares part of an Entity Framework Core migration class, supplying only an empty parameterless
 * constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Serial_Number_Fields : Migration
    {
        public Add_Serial_Number_Fields()
        {
        }
    }
}
