/*
 * Gives the partial Entity Framework Core migration class an explicit public parameterless
 * constructor that does no work.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Convert_Ledger_Ids : Migration
    {
        /// <summary>
        /// The empty body means construction only runs the base Migration constructor.
        /// </summary>
        public Convert_Ledger_Ids()
        {
        }
    }
}
