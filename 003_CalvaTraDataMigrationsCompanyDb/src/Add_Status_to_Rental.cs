/*
 * Declares a partial Entity Framework Core migration class with an empty public parameterless
 * constructor.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Status_to_Rental : Migration
    {
        /// <summary>
        /// Takes no arguments and adds no setup; the base Migration constructor still runs first.
        /// </summary>
        public Add_Status_to_Rental()
        {
        }
    }
}
