namespace CalvaTra.DataMigrations.CompanyDb
{
    using Core.Configuration.Database;

    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211012132240_Fix_Delivery_Date_Trigger")]
    public partial class Fix_Delivery_Date_Trigger : Migration
    {
    }
}
