/*
 * Batch-loads employees by their string Id for GraphQL resolvers. The base loader collects the
 * keys requested in one batch and passes them together to LoadBatchAsync, which answers them all
 * with a single query.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Lib.GraphQL;
using GreenDonut;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Contacts.Employees.GraphQL.DataLoaders
{
    public class EmployeeByIdDataLoader : BatchDataLoaderBase<string, Employee>
    {
        public EmployeeByIdDataLoader(
            ICompanyDbContextFactory factory,
            IBatchScheduler batchScheduler,
            DataLoaderOptions options = null)
            : base(factory, batchScheduler, options)
        {
        }

        protected override async Task<IReadOnlyDictionary<string, Employee>> LoadBatchAsync(
            IReadOnlyList<string> keys,
            CancellationToken cancellationToken)
        {
            // All keys go into one SQL IN filter, and rows are read untracked. Keys without a
            // matching employee are simply absent from the dictionary.
            var result = await this.factory.CreateDbContext()
                .Employee.AsNoTracking()
                .Where(e => keys.Contains(e.Id))
                .ToListAsync(cancellationToken);

            return result.ToDictionary(e => e.Id);
        }
    }
}
