/*
 * Declares part of an Entity Framework Core migration class and gives it an empty public
 * parameterless constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Models.CompanyDb;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Ledger_Transaction_Trigger : Migration
    {
        /// <summary>
        /// Entity Framework Core creates migration classes through reflection, which relies on this
        /// public parameterless constructor.
        /// </summary>
        public Ledger_Transaction_Trigger()
        {
        }
    }
}
