/*
 * Combines get-by-int-id, save, queryable and delete access to print channels with SearchBy, which
 * returns a query for a search text, tracked unless untracked is requested.
 */
using System.Linq;
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels.Repositories
{
    public interface IPrintChannelsRepository :
        IEntityGetRepository<PrintChannel, int>,
        IEntitySaveRepository<PrintChannel>,
        IEntityQueryableRepository<PrintChannel>,
        IEntityDeleteRepository<PrintChannel>
    {
        IQueryable<PrintChannel> SearchBy(string searchBy, bool untracked = false);
    }
}
