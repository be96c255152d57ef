/*
 * Declares an empty public parameterless constructor for an Entity Framework Core migration.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Rename_1099_Fields : Migration
    {
        /// <summary>
        /// Takes no arguments and does no work of its own.
        /// </summary>
        public Rename_1099_Fields() 
        {
        }
    }
}
