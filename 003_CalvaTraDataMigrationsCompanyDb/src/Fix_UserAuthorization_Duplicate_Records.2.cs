#nullable disable
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20240125175352_Fix_UserAuthorization_Duplicate_Records")]
    public partial class Fix_UserAuthorization_Duplicate_Records : Migration
    {
        /// <summary>
        /// EF Core creates migrations through reflection and needs a public parameterless
        /// constructor like this.
        /// </summary>
        public Fix_UserAuthorization_Duplicate_Records()
        {
        }

    }

}
