namespace CalvaTra.DataMigrations.CompanyDb
{
    using Core.Configuration.Database;

    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    public partial class Fix_Delivery_Date_Trigger : Migration
    {
    }
}
