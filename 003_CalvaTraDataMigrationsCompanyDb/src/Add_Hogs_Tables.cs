using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <inheritdoc />
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20240926185144_Add_Hogs_Tables")]
    public partial class Add_Hogs_Tables : Migration
    {
    }
}
