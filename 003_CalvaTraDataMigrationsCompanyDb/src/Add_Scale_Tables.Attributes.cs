namespace CalvaTra.DataMigrations.CompanyDb
{
    using Core.Configuration.Database;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    using NetTopologySuite.Geometries;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

    [DbContext(typeof(CompanyDbContext))]
    [Migration("20230309220856_Add_Scale_Tables")]

    public partial class Add_Scale_Tables : Migration
    {
    }
}
