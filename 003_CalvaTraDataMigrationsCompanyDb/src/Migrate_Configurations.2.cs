/*
 * Declares an Entity Framework Core migration as a partial class deriving from Migration, with an
 * empty public parameterless constructor.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb;

public partial class Migrate_Configurations : Migration
{
    /// <summary>
    /// EF Core creates migration instances by reflection through a parameterless constructor; this
    /// one sets no state.
    /// </summary>
    public Migrate_Configurations()
    {
    }
}
