/*
 * Declares an Entity Framework Core migration class whose only member here is an empty public
 * constructor.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;
using System.Data.SqlTypes;
using Microsoft.EntityFrameworkCore.Storage;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Set_Rental_TaxLine_Quantity : Migration
    {
        /// <summary>
        /// Empty and parameterless, so EF Core can create the migration by reflection without
        /// arguments.
        /// </summary>
        public Set_Rental_TaxLine_Quantity() { }
    }
}
