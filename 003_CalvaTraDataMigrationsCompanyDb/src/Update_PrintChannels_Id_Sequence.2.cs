#nullable disable

using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Update_PrintChannels_Id_Sequence : Migration
    {
    }
}
