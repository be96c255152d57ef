using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Fix_Date_Functions : Migration
    {
    }
}
