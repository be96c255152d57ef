using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;


namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200601202112_Change_tax_mode_M_to_X")]
    public partial class Change_tax_mode_M_to_X : Migration
    {
    }
}
