/*
 * Work order queries, whole or narrowed by search text; untracked defaults to false in both.
 */
using System.Linq;
using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.Core.Modules.Sales.WorkOrders.Services
{
    public interface IWorkOrdersService
    {
        IQueryable<WorkOrder> GetQueryable(bool untracked = false);

        IQueryable<WorkOrder> SearchBy(string searchBy, bool untracked = false);
    }
}
