/*
 * Adds an empty public parameterless constructor to this migration.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Fix_Corrupted_Search_Indexes : Migration
    {
        /// <summary>
        /// EF Core creates migrations through a public parameterless constructor.
        /// </summary>
        public Fix_Corrupted_Search_Indexes() {}
    }
}
