using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb {
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200213215835_Add_Notes_to_Rental")]
	public partial class Add_Notes_to_Rental : Migration { }
}
