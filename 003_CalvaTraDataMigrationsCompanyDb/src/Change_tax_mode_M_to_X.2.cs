using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;


namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Change_tax_mode_M_to_X : Migration
    {
    }
}
