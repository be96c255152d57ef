/*
 * Gives the partial Entity Framework Core migration class a public parameterless constructor.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Ledger_Entry_History : Migration
    {
        /// <summary>
        /// The empty body adds nothing beyond the Migration base constructor.
        /// </summary>
        public Add_Ledger_Entry_History()
        {
        }
    }
}
