/*
 * Adds an empty public parameterless constructor to the partial Migrate_Closeouts class, which
 * derives from the Entity Framework Core Migration type.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CalvaTra.Core.Configuration.Database;
using DataModels.CompanyDb;
using Microsoft.EntityFrameworkCore.Infrastructure;
using DataModels.CompanyDb.ECommerce;


namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Migrate_Closeouts : Migration
    {
        /// <summary>
        /// Takes no arguments and runs no setup beyond the implicit call to the base Migration
        /// constructor.
        /// </summary>
        public Migrate_Closeouts() { }
    }
}
