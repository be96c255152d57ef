using System.Linq;
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.Core.Modules.Sales.WorkOrders.Repositories
{
    /// <summary>
    /// Reads and searches the work orders of the company database.
    /// </summary>
    public interface IWorkOrdersRepository : IEntityQueryableRepository<WorkOrder>
    {
        /// <summary>
        /// Work orders matching the search text through the search tables; a null or blank search
        /// gives every work order.
        /// </summary>
        IQueryable<WorkOrder> SearchBy(string? searchBy, bool untracked = false);
    }
}
