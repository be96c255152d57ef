using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
	[Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(Core.Configuration.Database.CompanyDbContext))]
	[Migration("20221216203858_Add_NewCustomerId_Index_and_Fix_Invoice_Detail_GL_Accounts")]
	public partial class Add_NewCustomerId_Index_and_Fix_Invoice_Detail_GL_Accounts : Migration
	{
	}
}
