/*
 * Declares a partial Entity Framework Core migration class; being partial, further members can
 * come from other declarations of the same class.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.DataMigrations.CompanyDb
{
    using CalvaTra.Core.Configuration.Database;
    using CalvaTra.DataMigrations.CompanyDb;
    using CalvaTra.DataModels.CompanyDb;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using NetTopologySuite.Geometries;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

    public partial class Add_Bill_Detail_Item_Index : Migration
    {

        /// <summary>
        /// Public and parameterless, so the class can be created without arguments; it sets no
        /// state.
        /// </summary>
        public Add_Bill_Detail_Item_Index()
        {
        }
    }
}
