/*
 * Declares part of the Additional_Search_Fields migration class, adding only a public
 * parameterless constructor.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Additional_Search_Fields : Migration
    {
        /// <summary>
        /// The body is empty, so construction runs only the base Migration constructor.
        /// </summary>
        public Additional_Search_Fields()
        {
        }
    }
}
