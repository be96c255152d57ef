using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Drop_Scale_Ticket_Item_FK : Migration
    {
        
    }
}
