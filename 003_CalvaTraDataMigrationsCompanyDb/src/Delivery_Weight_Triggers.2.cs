using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Delivery_Weight_Triggers : Migration
    {
    }
}
