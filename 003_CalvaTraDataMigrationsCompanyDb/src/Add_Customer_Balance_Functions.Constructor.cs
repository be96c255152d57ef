/*
 * Supplies the public parameterless constructor for this partial Entity Framework Core migration
 * class.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Migrations;
using System.Runtime.CompilerServices;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Customer_Balance_Functions : Migration
    {
        /// <summary>
        /// The empty body adds no setup beyond the base Migration constructor.
        /// </summary>
        public Add_Customer_Balance_Functions()
        {

        }
    }
}
