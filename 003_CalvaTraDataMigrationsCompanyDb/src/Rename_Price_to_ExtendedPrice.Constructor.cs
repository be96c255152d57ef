/*
 * Gives this partial EF Core migration class an empty public constructor that only calls the
 * Migration base constructor.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Rename_Price_to_ExtendedPrice : Migration
    {
        /// <summary>
        /// Sets no state of its own.
        /// </summary>
        public Rename_Price_to_ExtendedPrice()
            : base()
        {
        }
    }
}
