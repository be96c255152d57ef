using CalvaTra.Core.Configuration.Database;
using GreenDonut;

namespace CalvaTra.WebServer.Lib.GraphQL
{
    /// <summary>
    /// A batch data loader that reads from the request's company database.
    /// </summary>
    public abstract class BatchDataLoaderBase<TKey, TValue> : BatchDataLoader<TKey, TValue>
        where TKey : notnull
    {
        protected readonly ICompanyDbContextFactory factory;

        protected BatchDataLoaderBase(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null)
            : base(batchScheduler, options ?? new DataLoaderOptions())
        {
            this.factory = factory;
        }
    }

    /// <summary>
    /// A group data loader that reads from the request's company database.
    /// </summary>
    public abstract class GroupDataLoaderBase<TKey, TValue> : GroupedDataLoader<TKey, TValue>
        where TKey : notnull
    {
        protected readonly ICompanyDbContextFactory factory;

        protected GroupDataLoaderBase(ICompanyDbContextFactory factory, IBatchScheduler batchScheduler, DataLoaderOptions options = null)
            : base(batchScheduler, options ?? new DataLoaderOptions())
        {
            this.factory = factory;
        }
    }
}
