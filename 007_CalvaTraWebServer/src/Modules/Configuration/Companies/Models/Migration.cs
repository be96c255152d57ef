/*
 * Builds a migration description from its id, whose first fourteen characters have to be digits
 * forming a UTC timestamp. The constructor turns that timestamp into server local time for Added,
 * derives a display Name through PrettifyMigrationName, and stores the status and optional company
 * id.
 */
using CalvaTra.Core.Modules.Configuration.Migrations.Models;
using CalvaTra.Core.Lib.Extensions;
using System;

namespace CalvaTra.WebServer.Modules.Configuration.Companies.Models
{
    public class Migration
    {
        public Migration(
            string id,
            MigrationStatus status,
            string companyId = null
        )
        {
            // Characters 0–3 give the year, then two each for month, day, hour, minute and second.
            // An id shorter than fourteen characters throws ArgumentOutOfRangeException, and a
            // non-digit part throws FormatException.
            int year = Convert.ToInt32(id.Substring(0, 4));
            int month = Convert.ToInt32(id.Substring(4, 2));
            int day = Convert.ToInt32(id.Substring(6, 2));
            int hour = Convert.ToInt32(id.Substring(8, 2));
            int minute = Convert.ToInt32(id.Substring(10, 2));
            int second = Convert.ToInt32(id.Substring(12, 2));
            // ToLocalTime converts by the server's time zone, so the same id can yield different
            // Added values on different servers.
            this.Added = new DateTime(
                year,
                month,
                day,
                hour,
                minute,
                second,
                DateTimeKind.Utc
            ).ToLocalTime();
            this.Id = id;
            this.Name = id.PrettifyMigrationName();
            this.Status = status;
            this.CompanyId = companyId;
        }

        /// <summary>
        /// Date the migration was created.
        /// </summary>
        public DateTime Added { get; set; }

        /// <summary>
        /// Migration ID.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Migration Status.
        /// </summary>
        public MigrationStatus Status { get; set; }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// This stays null unless the caller passes a company id.
        /// </summary>
        public string CompanyId { get; set; }
    }
}
