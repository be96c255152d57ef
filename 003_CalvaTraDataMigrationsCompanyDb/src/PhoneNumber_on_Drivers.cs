using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class PhoneNumber_on_Drivers : Migration
    {
    }
}
