/*
 * Declares an Entity Framework Core migration for CompanyDbContext, ordered by the timestamp in
 * its Migration id.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb;

[DbContext(typeof(CompanyDbContext))]
[Migration("20220804212720_Add_Validation")]
public partial class Add_Validation : Migration
{
    /// <summary>
    /// Parameterless, so EF Core can create the migration.
    /// </summary>
    public Add_Validation()
    { }
}
