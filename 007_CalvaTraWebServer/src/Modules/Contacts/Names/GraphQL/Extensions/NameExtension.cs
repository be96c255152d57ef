/*
 * Adds locations, zipCode and namePosted fields to the GraphQL Name type. Locations and posted
 * data are fetched through data loaders created on the resolver context, so every Name in one
 * request is served by one query per field instead of one per parent. The local fetch functions
 * capture the injected factory and open a new database context per batch. ZipCode reuses an
 * already populated navigation property before falling back to a shared batching loader.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.Contacts;
using Location = CalvaTra.DataModels.Contacts.Location;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.DataLoaders;
using GreenDonut;
using HotChocolate;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.Extensions
{
    [ExtendObjectType(typeof(Name))]
    public class NameExtension
    {
        /// <summary>
        /// A group loader is used because one Name can own many Locations; the string NameLocations
        /// keys the loader so all Name parents in a request reuse the same instance and batch.
        /// </summary>
        public Task<Location[]> GetLocations(
            [Parent] Name name,
            IResolverContext context,
            [Service] ICompanyDbContextFactory factory)
        {
            async Task<ILookup<string, Location>> FetchLocations(
                IReadOnlyList<string> keys,
                CancellationToken ct)
            {
                var locations = await factory.CreateDbContext().Locations
                    .Where(l => keys.Contains(l.NameId))
                    .ToListAsync(ct);

                // Grouping by NameId lets each requested id pick up its own rows; a Name with no
                // locations receives an empty array.
                return locations.ToLookup(t => t.NameId);
            }

            return context
                .GroupDataLoader<string, Location>(FetchLocations, "NameLocations")
                .LoadAsync(name.Id);
        }

        /// <summary>
        /// When the ZipCode navigation is already set no query runs; otherwise a blank ZipCodeId
        /// gives null and any other id goes through the batching loader.
        /// </summary>
        public async Task<ZipCode?> GetZipCode(
            [Parent] Name name,
            ZipCodeByIdDataLoader loader)
                => name.ZipCode ?? (name.ZipCodeId.IsNullOrWhitespace() ? null : await loader.LoadAsync(name.ZipCodeId));


        /// <summary>
        /// NamePosted rows share their Id with the Name they belong to, so the Name's own Id is the
        /// lookup key and the relation is one to one.
        /// </summary>
        public Task<NamePosted> GetNamePosted(
            [Parent] Name name,
            IResolverContext context,
            [Service] ICompanyDbContextFactory factory)
        {
            async Task<IReadOnlyDictionary<string, NamePosted>> FetchNamesPosted(
                IReadOnlyList<string> keys,
                CancellationToken ct)
            {
                var namesPosted = await factory.CreateDbContext().NamePosted
                    .Where(p => keys.Contains(p.Id))
                    .ToListAsync(ct);

                // A Name without a matching NamePosted row gets no entry in this dictionary.
                return namesPosted.ToDictionary(p => p.Id);

            }

            return context.BatchDataLoader<string, NamePosted>(FetchNamesPosted)
                .LoadAsync(name.Id);


        }
    }
}
