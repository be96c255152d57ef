/*
 * Declares an EF Core migration bound to CompanyDbContext by its DbContext attribute, with the
 * Migration attribute's identifier setting its order among the other migrations.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <inheritdoc />
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20230807133731_Add_Investment_Loan_Tables")]
    public partial class Add_Investment_Loan_Tables : Migration
    {
        /// <summary>
        /// EF Core creates migrations through a parameterless constructor, so this one takes no
        /// arguments and does no work.
        /// </summary>
        public Add_Investment_Loan_Tables()
        {
        }
    }
}
