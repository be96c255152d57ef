/*
 * Adds resolved fields to the GraphQL Employee type for its locations, zip code and posted record.
 * Each field defers to a data loader. When many employees appear in one response, they share one
 * query per field instead of one query per employee.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using Location = CalvaTra.DataModels.Contacts.Location;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.DataLoaders;
using GreenDonut;
using HotChocolate;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Modules.Contacts.Employees.GraphQL.Extensions
{
    [ExtendObjectType(typeof(Employee))]
    public class EmployeeExtension
    {
        public Task<Location[]> GetLocations(
            [Parent] Employee employee,
            IResolverContext context,
            [Service] ICompanyDbContextFactory factory)
        {
            // The group loader is shared across the request under the key EmployeeLocations. It
            // fetches locations for all batched employee ids at once and groups them by
            // EmployeeId, so an employee with no locations gets an empty array.
            return context.GroupDataLoader<string, Location>(async (keys, ct) =>
            {
                var result = await factory.CreateDbContext().Locations
                    .Where(l => keys.Contains(l.EmployeeId))
                    .ToListAsync(ct);
                return result.ToLookup(t => t.EmployeeId);
            }, "EmployeeLocations").LoadAsync(employee.Id);
        }

        public async Task<ZipCode> GetZipCode(
            [Parent] Employee employee,
            ZipCodeByIdDataLoader loader)
        {
            // A zip code that is already loaded is returned directly, and a blank ZipCodeId yields
            // null without touching the loader.
            if (employee.ZipCode != null)
                return employee.ZipCode;

            if (string.IsNullOrWhiteSpace(employee.ZipCodeId))
                return null;

            return await loader.LoadAsync(employee.ZipCodeId);
        }

        public Task<EmployeePosted> GetEmployeePosted(
            [Parent] Employee employee,
            IResolverContext context,
            [Service] ICompanyDbContextFactory factory)
        {
            // Batches EmployeePosted rows whose Id equals the employee's Id, so each employee
            // resolves to at most one posted record.
            return context.BatchDataLoader<string, EmployeePosted>(async (keys, ct) =>
            {
                var result = await factory.CreateDbContext().EmployeePosted
                    .Where(p => keys.Contains(p.Id))
                    .ToListAsync(ct);
                return result.ToDictionary(p => p.Id);
            }).LoadAsync(employee.Id);
        }
    }
}
