/*
 * Declares an Entity Framework Core migration class with an explicit public, parameterless, empty
 * constructor.
 */
#nullable disable
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Fix_UserAuthorization_Duplicate_Records : Migration
    {
        /// <summary>
        /// Adds no setup of its own beyond the base Migration constructor.
        /// </summary>
        public Fix_UserAuthorization_Duplicate_Records()
        {
        }

    }

}
