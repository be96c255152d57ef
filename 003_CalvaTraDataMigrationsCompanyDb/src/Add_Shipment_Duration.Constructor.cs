/*
 * Gives an Entity Framework Core migration class a public parameterless constructor that only
 * calls the base Migration constructor.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;



namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Shipment_Duration: Migration
    {
        #region Methods

        /// <summary>
        /// The empty body adds no setup beyond the base constructor.
        /// </summary>
        public Add_Shipment_Duration() : base()
        {

        }
        #endregion
    }
}
