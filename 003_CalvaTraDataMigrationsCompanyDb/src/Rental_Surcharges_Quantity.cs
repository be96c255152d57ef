using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Rental_Surcharges_Quantity : Migration
    {
    }
}
