using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb;

public partial class Add_Bills_Indices : Migration {
}
