using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.DataMigrations.CompanyDb
{
    /// <inheritdoc />
    public partial class Add_SMS_Viewed_Field : Migration
    {
    }
}
