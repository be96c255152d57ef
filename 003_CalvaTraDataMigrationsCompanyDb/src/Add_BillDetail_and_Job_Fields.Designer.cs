using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_BillDetail_and_Job_Fields : Migration
    {
    }
}
