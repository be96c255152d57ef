/*
 * Gives this part of a partial EF Core migration class an empty public parameterless constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Rename_Mail_Invoice_and_Zero_GL_Ids : Migration
    {

        public Rename_Mail_Invoice_and_Zero_GL_Ids()
        {
        }
    }
}
