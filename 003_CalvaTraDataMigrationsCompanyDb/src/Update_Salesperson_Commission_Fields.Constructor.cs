/*
 * Declares a public, parameterless constructor for this partial Entity Framework Core migration
 * class.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Update_Salesperson_Commission_Fields : Migration
    {
        /// <summary>
        /// The body is empty, so construction only runs the base Migration constructor.
        /// </summary>
        public Update_Salesperson_Commission_Fields()
        {
        }
    }
}
