using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

using CalvaTra.Core.Configuration.Database;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext( typeof( CompanyDbContext ) )]
    [Migration( "20240404131820_Scales_Ticket_Update" )]
    public partial class Scales_Ticket_Update : Migration
    {
    }
}
