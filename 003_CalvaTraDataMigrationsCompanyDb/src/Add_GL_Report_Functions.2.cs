using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_GL_Report_Functions : Migration
    {
    }
}
