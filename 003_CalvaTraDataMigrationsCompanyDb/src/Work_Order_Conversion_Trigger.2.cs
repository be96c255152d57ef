using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Utilities;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Work_Order_Conversion_Trigger : Migration
    {
    }
}
