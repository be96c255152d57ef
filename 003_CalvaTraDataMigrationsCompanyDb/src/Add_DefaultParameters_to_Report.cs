using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_DefaultParameters_to_Report : Migration
    {
    }
}
