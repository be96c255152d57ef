/*
 * Wraps the company database context for customer reads and writes, with optional transaction
 * handling. Callers may call BeginTransaction before making changes. Add stages a customer
 * together with a linked CustomerPosted record that shares its Id. Save then writes all pending
 * changes in the context and commits any transaction this repository opened. Reads can skip change
 * tracking, and they always load the ZipCode navigation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.Models;
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace CalvaTra.Core.Modules.Contacts.Customers.Repositories
{
    public class CustomersRepository : ICustomersRepository
    {
        private readonly CompanyDbContext context;
        private IDbContextTransaction transaction;

        public CustomersRepository(CompanyDbContext context)
        {
            this.context = context;
        }

        public async Task BeginTransaction()
        {
            // If the context already has a transaction, none is opened here, so Save commits only
            // a transaction that this instance started.
            if (this.context.Database.CurrentTransaction != null)
                return;
            
            this.transaction = await this.context.Database.BeginTransactionAsync();
        }

        public Task<Customer> GetById(string id, bool untracked = false)
        {
            IQueryable<Customer> query = this.context.Customer.AsQueryable();
            
            // Untracked results are not attached to the context, so later edits to them are not
            // written by Save.
            if (untracked)
                query = query.AsNoTracking();

            
            return query
                .Include(c => c.ZipCode)
                .FirstOrDefaultAsync(c => c.Id == id);
        }

        public async Task<IEnumerable<Customer>> GetByIds(IEnumerable<string> ids, bool untracked = false)
        {
            IQueryable<Customer> query = this.context.Customer.AsQueryable();
            
            if (untracked)
                query = query.AsNoTracking();

            
            return await query
                .Include(c => c.ZipCode)
                .Where(c => ids.Contains(c.Id))
                .ToListAsync();
        }

        public async Task Add(Customer customer)
        {
            await this.context.Customer.AddAsync(customer);

            CustomerPosted posted = new CustomerPosted()
            {
                Id = customer.Id,
                Customer = customer
            };

            customer.CustomerPosted = posted;

            await this.context.CustomerPosted.AddAsync(posted);
        }

        public async Task<bool> Save(Customer customer)
        {
            // The save runs before the commit, so a failing save throws and leaves the transaction
            // uncommitted.
            var qtyChanges = await this.context.SaveChangesAsync();

            if (this.transaction != null)
            {
                await this.transaction.CommitAsync();
                await this.transaction.DisposeAsync();
                this.transaction = null;
            }
            
            return qtyChanges > 0;
        }

        public EntityChangedFields ChangedFields(Customer customer)
        {
            return this.context.ChangedFields(customer);
        }
    }
}
