/*
 * Supplies the partial EF Core migration class with a public parameterless constructor that runs
 * no code itself.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Printing_Views : Migration
    {
        /// <summary>
        /// Body stays empty; only base Migration construction and field initializers, if any, take
        /// effect.
        /// </summary>
        public Add_Printing_Views()
        {
        }
    }
}
