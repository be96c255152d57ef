using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL;
using NetTopologySuite;
using NetTopologySuite.Geometries;


#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Delivery_Date_Triggers : Migration
    {
    }
}
