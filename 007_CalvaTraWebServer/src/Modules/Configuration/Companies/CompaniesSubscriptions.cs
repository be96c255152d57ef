/*
 * Adds company-related fields to the GraphQL Subscription type. Each field is marked [Subscribe]
 * and returns the event message it receives without changing it, so what a publisher sends reaches
 * the client as-is. Every field requires the SystemAdmin authorization policy. The add and restore
 * fields carry lists of messages. The duplicate, import and migration fields carry single values,
 * so a publisher has to send the matching shape for each field.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib;
using CalvaTra.WebServer.Modules.Configuration.Companies.Models;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Subscriptions;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using CalvaTra.Core.Modules.Configuration.Companies.Models;
using CalvaTra.Core.Modules.Configuration.Companies.Events;
using CalvaTra.Core.Modules.Configuration.Migrations.Events;
using CalvaTra.Core.Modules.Configuration.Migrations.Models;


namespace CalvaTra.WebServer.Modules.Configuration.Companies
{
    [ExtendObjectType(Name = "Subscription")]
    public sealed class CompaniesSubscriptions
    {
        /// <summary>
        /// Status messages arrive in batches here: the published event has to be a
        /// List&lt;CompanyAddStatusMessage&gt;, not a single message, and the same holds for
        /// restore statuses.
        /// </summary>
        [Subscribe]
        [Authorize(Policy = "SystemAdmin")]
        public List<CompanyAddStatusMessage> CompanyAddStatuses([EventMessage] List<CompanyAddStatusMessage> status) => status;

        [Subscribe]
        [Authorize(Policy = "SystemAdmin")]
        public CompanyDuplicateStatusMessage CompanyDuplicateStatus([EventMessage] CompanyDuplicateStatusMessage status) => status;

        [Subscribe]
        [Authorize(Policy = "SystemAdmin")]
        public List<CompanyRestoreStatusMessage> CompanyRestoreStatuses([EventMessage] List<CompanyRestoreStatusMessage> status) => status;

        [Subscribe]
        [Authorize(Policy = "SystemAdmin")]
        public CompanyImportCreateStatus CompanyImportCreateStatuses([EventMessage] CompanyImportCreateStatus status) => status;

        [Subscribe]
        [Authorize(Policy = "SystemAdmin")]
        public CompanyImportDataStatus CompanyImportDataStatuses([EventMessage] CompanyImportDataStatus status) => status;

        [Subscribe]
        [Authorize(Policy = "SystemAdmin")]
        public CompanyImportMigrateStatus CompanyImportMigrateStatuses([EventMessage] CompanyImportMigrateStatus status) => status;
        
        /// <summary>
        /// The core CompanyMigrationStatus enum is delivered on its own, so clients get only the
        /// step name, with no company id or log text.
        /// </summary>
        [Subscribe]
        [Authorize(Policy = "SystemAdmin")]
        public CompanyMigrationStatus CompanyMigrationStatus([EventMessage] CompanyMigrationStatus status) => status;
    }
}
