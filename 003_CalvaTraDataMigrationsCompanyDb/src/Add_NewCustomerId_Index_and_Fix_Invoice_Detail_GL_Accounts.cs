using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
	public partial class Add_NewCustomerId_Index_and_Fix_Invoice_Detail_GL_Accounts : Migration
	{
	}
}
