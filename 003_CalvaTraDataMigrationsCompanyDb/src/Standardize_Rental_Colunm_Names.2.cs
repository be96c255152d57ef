/*
 * Supplies one part of a partial Entity Framework Core migration class, contributing only an empty
 * public constructor.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Standardize_Rental_Colunm_Names : Migration
    {
        /// <summary>
        /// The body is empty, so construction does only what the base Migration constructor does.
        /// </summary>
        public Standardize_Rental_Colunm_Names()
        {
        }
    }
}
