#pragma warning disable 1591

namespace CalvaTra.DataMigrations.CompanyDb
{
    using CalvaTra.Core.Configuration.Database;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Migrations;
    using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

    [DbContext(typeof(CompanyDbContext))]
    [Migration("20231013181816_Add_Webstore_Items")]
    public partial class Add_Webstore_Items : Migration
    {
    }
}
