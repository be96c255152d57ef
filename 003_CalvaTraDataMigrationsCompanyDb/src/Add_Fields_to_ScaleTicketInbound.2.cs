/*
 * Gives the partial Entity Framework Core migration class an explicit public parameterless
 * constructor.
 */
using CalvaTra.Core.Configuration.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Fields_to_ScaleTicketInbound : Migration
    {
        /// <summary>
        /// The body is empty, so construction only runs the base Migration constructor.
        /// </summary>
        public Add_Fields_to_ScaleTicketInbound()
        {
        }
    }
}
