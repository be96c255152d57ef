using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <inheritdoc />
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20231212085700_Job_FixedOvertime_And_ShipRC")]
    public partial class Job_FixedOvertime_And_ShipRC : Migration
    {
    }
}
