using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20221017123801_Add_Salesperson_Search_Table")]
    public partial class Add_Salesperson_Search_Table : Migration
    {
        
    }
}
