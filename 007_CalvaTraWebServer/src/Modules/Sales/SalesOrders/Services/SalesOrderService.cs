using CalvaTra.Core.Modules.Sales.SalesOrders.Repositories;
using CalvaTra.DataModels.SalesOrders;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Sales.SalesOrders.Services
{
    /// <summary>
    /// Reads sales orders through their view (with the order total) and saves them through the
    /// stored orders.
    /// </summary>
    public class SalesOrderService
    {
        private readonly SalesOrderRepository repository;
        private readonly SalesOrderViewRepository viewRepository;
        private readonly SalesOrderViewMapper mapper;

        public SalesOrderService(SalesOrderRepository repository, SalesOrderViewRepository viewRepository, SalesOrderViewMapper mapper)
        {
            this.repository = repository;
            this.viewRepository = viewRepository;
            this.mapper = mapper;
        }

        /// <summary>
        /// Drafts are included only when includeDraft is true.
        /// </summary>
        public IQueryable<SalesOrderView> AsQueryable(bool includeDraft = false)
        {
            return viewRepository.AsQueryable(includeDraft);
        }

        public Task<SalesOrderView?> FindByIdAsync(Guid id, bool includeLineItems = false)
        {
            return viewRepository.FindByIdAsync(id, includeLineItems);
        }

        /// <summary>
        /// A new order takes the number after the highest one.
        /// </summary>
        public async Task<SalesOrderView> AddAsync(SalesOrderView salesOrder)
        {
            // Read once so that Added and Updated are equal on a new order. This is local time,
            // not UTC.
            DateTime now = DateTime.Now;
            // The maximum is taken over all orders, drafts included. The cast to long? makes
            // MaxAsync give null on an empty table instead of throwing, so the first order gets 1.
            // If the highest number is 41, the new order gets 42.
            salesOrder.Num = (await repository.AsQueryable(true).MaxAsync(s => (long?)s.Num) ?? 0) + 1;
            salesOrder.Added = now;
            salesOrder.Updated = now;

            SalesOrder record = mapper.Map(salesOrder);
            await repository.SaveAsync(record, true);

            // Read back through the view so the caller gets the saved order with its lines and
            // total.
            return await FindByIdAsync(record.Id, true);
        }

        public async Task<SalesOrderView> UpdateAsync(SalesOrderView salesOrder)
        {
            // The stored order is loaded first so the mapper writes onto it rather than onto a new
            // record.
            SalesOrder record = await repository.FindByIdAsync(salesOrder.Id, true);
            salesOrder.Updated = DateTime.Now;

            mapper.Map(salesOrder, record);
            await repository.SaveAsync(record);

            return await FindByIdAsync(record.Id, true);
        }

        public Task<bool> DeleteAsync(Guid id)
        {
            return repository.DeleteAsync(id);
        }
    }
}
