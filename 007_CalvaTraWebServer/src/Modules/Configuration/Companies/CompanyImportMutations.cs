using CalvaTra.Core.Modules.Configuration.Companies.Models;
using CalvaTra.Core.Modules.Configuration.Companies.Services;
using CalvaTra.WebServer.Lib.GraphQL;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Companies
{
    /// <summary>
    /// Three separate system-admin steps of an import: create the database, import the data,
    /// migrate it. Nothing here enforces the order in which a client calls them.
    /// </summary>
    [ExtendObjectType(OperationTypeNames.Mutation)]
    public class CompanyImportMutations
    {
        /// <summary>
        /// Creates a new company with imported database.
        /// </summary>
        /// <param name="name">
        /// The selected source company's database name.
        /// </param>
        /// <param name="legacyServerId">
        /// The Id of the selected legacy server.
        /// </param>
        /// <param name="folderName">
        /// The name of the folder where the database name is located.
        /// </param>
        /// <param name="companiesService">
        /// See <see cref="BulkImportService"/>
        /// </param>
        [Authorize(Policy = Policies.SystemAdmin)]
        public CompanyImportCreateStatus CompanyImportDatabaseCreate(string name, string legacyServerId, string folderName, [Service] BulkImportService companiesService)
        {
            // The service takes folderName first and then name, the reverse of this mutation's
            // order.
            return companiesService.CreateDatabase(folderName, name, legacyServerId);
        }

        /// <summary>
        /// Imports the data to the new company created by user.
        /// </summary>
        /// <param name="name">
        /// The name of the source company's database.
        /// </param>
        /// <param name="folderName">
        /// The name of the folder where the database name is located.
        /// </param>
        /// <param name="bulkImportService">
        /// See <see cref="BulkImportService"/>
        /// </param>
        [Authorize(Policy = Policies.SystemAdmin)]
        public CompanyImportDataStatus CompanyImportImport(string name, string folderName, [Service] BulkImportService bulkImportService)
        {
            // The argument order is swapped here too: folderName, then name.
            return bulkImportService.ImportData(folderName, name);
        }


        /// <summary>
        /// Migrates the tables and columns of the imported database.
        /// </summary>
        /// <param name="name">
        /// The name of the source company's database.
        /// </param>
        /// <param name="folderName">
        /// The name of the folder where the database name is located.
        /// </param>
        /// <param name="bulkImportService">
        /// See <see cref="BulkImportService"/>
        /// </param>
        [Authorize(Policy = Policies.SystemAdmin)]
        public CompanyImportMigrateStatus CompanyImportMigrate(string name, string folderName, [Service] BulkImportService bulkImportService)
        {
            // Same swapped argument order as the other import steps.
            return bulkImportService.MigrateDatabase(folderName, name);
        }

    }
}
