/*
 * Supplies one part of an Entity Framework Core migration class: an empty public parameterless
 * constructor.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataMigrations;
using CalvaTra.DataMigrations.CompanyDb;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Open_Payables_Function : Migration
    {
        /// <summary>
        /// Runs only the base Migration constructor; Entity Framework Core creates migrations
        /// through a parameterless constructor.
        /// </summary>
        public Add_Open_Payables_Function()
        {
        }
    }
}
