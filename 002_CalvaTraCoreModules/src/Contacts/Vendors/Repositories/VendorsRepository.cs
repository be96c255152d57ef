/*
 * Entity Framework data access for vendors on the company database context. Reads eager-load each
 * vendor's ZipCode and can skip change tracking for read-only use. Writes are staged with Add or
 * by editing tracked entities, and Save persists them; Save also commits a transaction, but only
 * one that BeginTransaction opened on this instance. Delete saves at once. SearchBy turns free
 * text into raw SQL through the search helpers, and GetQueryable is its unfiltered case.
 */
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Contacts.Vendors.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using CalvaTra.DataModels.Contacts;
using Vendor = CalvaTra.DataModels.Contacts.Vendor;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Repositories
{
    public class VendorsRepository : IVendorsRepository
    {
        private readonly CompanyDbContext context;
        /// <summary>
        /// Set only when this instance opened the transaction; Save commits it and then clears it.
        /// </summary>
        private IDbContextTransaction? transaction;

        public VendorsRepository(CompanyDbContext context)
        {
            this.context = context;
        }

        public EntityChangedFields ChangedFields(Vendor vendor)
        {
            return context.ChangedFields(vendor);
        }

        public async Task BeginTransaction()
        {
            // When a transaction is already open, none is started and the field stays as it was,
            // so Save will not commit an outer transaction.
            if (context.Database.CurrentTransaction != null)
                return;

            transaction = await context.Database.BeginTransactionAsync();
        }

        public void Add(Vendor entity)
        {
            context.Vendor.Add(entity);
        }

        public Task<Vendor?> GetById(string id, bool untracked = false)
        {
            return context.Vendor.AsQueryable()
                .If(untracked, x => x.AsNoTracking())
                .Include(n => n.ZipCode)
                .FirstOrDefaultAsync(n => n.Id == id);
        }

        public async Task<IEnumerable<Vendor>> GetByIds(IEnumerable<string> ids, bool untracked = false)
        {
            return await context.Vendor.AsQueryable()
                .If(untracked, x => x.AsNoTracking())
                .Include(n => n.ZipCode)
                .Where(n => ids.Contains(n.Id))
                .ToListAsync();
        }

        public async Task<bool> Save(Vendor vendor)
        {
            int qtyChanges = await context.SaveChangesAsync();

            if (transaction != null)
            {
                await transaction.CommitAsync();
                await transaction.DisposeAsync();
                transaction = null;
            }

            // True when SaveChangesAsync wrote at least one row; zero changes returns false even
            // if a transaction was committed.
            return qtyChanges >= 1;
        }

        public async Task<bool> Delete(Vendor vendor)
        {
            // Only an instance tracked by this context can be removed; a detached or untracked
            // copy returns false without a database call.
            if (!context.Vendor.Local.Contains(vendor))
                return false;

            context.Vendor.Remove(vendor);

            int result = await context.SaveChangesAsync();

            return result > 0;
        }

        public IQueryable<Vendor> GetQueryable(bool untracked = false)
        {
            return SearchBy(null, untracked);
        }

        public IQueryable<Vendor> SearchBy(string? searchBy, bool untracked = false)
        {
            IQueryable<Vendor> query;

            if (searchBy.IsNullOrWhitespace())
                query = context.Vendor.AsQueryable();
            else
            {
                // The helper returns SQL together with its parameters, and FromSqlRaw passes those
                // parameters separately from the SQL text.
                SearchHelperResults searchHelper = 
                    SuperSearchHelpers.GenerateSearchSql<Vendor>(context, searchBy);

                query = context.Vendor.FromSqlRaw(searchHelper.Sql, searchHelper.Parameters);
            }

            if (untracked)
                query = query.AsNoTracking();

            return query;
        }

        public Task<bool> Exists(string id)
        {
            return context.Vendor.AnyAsync(v => v.Id == id);
        }
    }
}
