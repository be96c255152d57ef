using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Fix_Cabinet_Field_Types : Migration
    {
    }
}
