using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable


namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Search_Indexing : Migration
    {
    }
}
