using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_TaxMode_to_RentalDetail : Migration
    {
    }
}
