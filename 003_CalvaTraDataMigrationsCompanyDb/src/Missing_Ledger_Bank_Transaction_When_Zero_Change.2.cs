using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Missing_Ledger_Bank_Transaction_When_Zero_Change : Migration
    {

    }
}
