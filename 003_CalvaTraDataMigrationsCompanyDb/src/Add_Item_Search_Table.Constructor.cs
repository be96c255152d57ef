/*
 * Gives this partial migration class an explicit public parameterless constructor that sets no
 * state.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Item_Search_Table : Migration
    {
        /// <summary>
        /// EF Core creates migration instances through reflection, so this public parameterless
        /// constructor must stay accessible.
        /// </summary>
        public Add_Item_Search_Table()
        {
        }
    }
}
