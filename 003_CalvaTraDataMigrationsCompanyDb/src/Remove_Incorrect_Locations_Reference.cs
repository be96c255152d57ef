using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb;

public partial class Remove_Incorrect_Locations_Reference : Migration
{
}
