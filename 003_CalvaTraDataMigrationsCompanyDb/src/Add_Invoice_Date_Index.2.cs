/*
 * Declares part of an Entity Framework Core migration class, giving it a public parameterless
 * constructor.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Invoice_Date_Index : Migration
    {
        /// <summary>
        /// The empty body leaves all setup to the implicitly called base Migration constructor.
        /// </summary>
        public Add_Invoice_Date_Index()
        {
        }
    }
}
