/*
 * Declares an Entity Framework Core migration bound to CompanyDbContext, identified by its
 * Migration attribute id; here it supplies only a parameterless constructor.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20231118231411_Restrict_Item_Deletion_If_On_Webstore")]
    public partial class Restrict_Item_Deletion_If_On_Webstore : Migration
    {

        /// <summary>
        /// Does no setup, so creating the migration has no side effects.
        /// </summary>
        public Restrict_Item_Deletion_If_On_Webstore()
        {
        }
    }
}
