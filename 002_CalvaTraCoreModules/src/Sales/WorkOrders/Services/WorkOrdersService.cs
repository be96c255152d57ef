/*
 * Passes work-order query calls straight through to the injected repository. Filtering, search and
 * tracking are all decided there.
 */
using CalvaTra.Core.Modules.Sales.WorkOrders.Repositories;
using CalvaTra.DataModels.WorkOrders;
using System;
using System.Linq;

namespace CalvaTra.Core.Modules.Sales.WorkOrders.Services
{
    public class WorkOrdersService : IWorkOrdersService
    {
        private readonly IWorkOrdersRepository repository;

        public WorkOrdersService(IWorkOrdersRepository repository)
        {
            this.repository = repository;
        }

        public IQueryable<WorkOrder> GetQueryable(bool untracked = false)
        {
            return repository.GetQueryable(untracked);
        }

        /// <summary>
        /// The repository treats a blank term as no filter, so whitespace returns every work order.
        /// </summary>
        public IQueryable<WorkOrder> SearchBy(String searchBy, bool untracked = false)
        {
            return repository.SearchBy(searchBy, untracked);
        }
    }
}
