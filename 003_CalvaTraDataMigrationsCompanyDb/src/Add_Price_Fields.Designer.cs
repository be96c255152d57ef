using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataMigrations.CompanyDb
{
	public partial class Add_Price_Fields : Migration
	{
		public Add_Price_Fields()
		{
		}
	}
}
