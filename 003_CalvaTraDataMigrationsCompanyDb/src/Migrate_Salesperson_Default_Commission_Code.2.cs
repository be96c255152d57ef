/*
 * Declares a partial Entity Framework Core migration class with an empty public parameterless
 * constructor.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Services.Finance;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
	 public partial class Migrate_Salesperson_Default_Commission_Code : Migration
	 {
	 /// <summary>
	 /// Empty body, so constructing it runs only the base Migration constructor.
	 /// </summary>
	 public Migrate_Salesperson_Default_Commission_Code()
	 {
	 }
	 }
}
