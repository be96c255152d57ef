/*
 * Loads customers, names, vendors and employees with their zip codes and hands each one to the
 * UpdateXGeocodesAsync overload that takes the entity. The by-id methods load one record, throw
 * NotFoundException when the id matches nothing, and return the record after the update. The All
 * methods read the whole table into a list first and then update the records one at a time. Every
 * read goes through LoadAsync, which uses a new scoped context without tracking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Exceptions;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Contacts.Geocoding
{
    /// <summary>
    /// Geocoding of one record named by its id, which is returned after the update, and of every
    /// record of a kind, one after the other.
    /// </summary>
    public partial class GeocodingService
    {
        public async Task<Customer> UpdateCustomerGeocodesAsync(string customerId)
        {
            // ZipCode is included so the entity overload receives the record's zip code.
            // FirstOrDefault picks the match from the loaded list, and a missing id throws before
            // any update is attempted.
            var customer = (await LoadAsync(c => c.Customer.Include(x => x.ZipCode).Where(x => x.Id == customerId))).FirstOrDefault()
                ?? throw new NotFoundException(nameof(Customer), customerId);
            await UpdateCustomerGeocodesAsync(customer);
            return customer;
        }

        public async Task<Name> UpdateNameGeocodesAsync(string nameId)
        {
            var name = (await LoadAsync(c => c.Name.Include(x => x.ZipCode).Where(x => x.Id == nameId))).FirstOrDefault()
                ?? throw new NotFoundException(nameof(Name), nameId);
            await UpdateNameGeocodesAsync(name);
            return name;
        }

        public async Task<Vendor> UpdateVendorGeocodesAsync(string vendorId)
        {
            var vendor = (await LoadAsync(c => c.Vendor.Include(x => x.ZipCode).Where(x => x.Id == vendorId))).FirstOrDefault()
                ?? throw new NotFoundException(nameof(Vendor), vendorId);
            await UpdateVendorGeocodesAsync(vendor);
            return vendor;
        }

        public async Task<Employee> UpdateEmployeeGeocodesAsync(string employeeId)
        {
            var employee = (await LoadAsync(c => c.Employee.Include(x => x.ZipCode).Where(x => x.Id == employeeId))).FirstOrDefault()
                ?? throw new NotFoundException(nameof(Employee), employeeId);
            await UpdateEmployeeGeocodesAsync(employee);
            return employee;
        }

        /// <summary>
        /// A failed lookup of a name, vendor or employee stops the run; a customer's is logged and
        /// the run goes on.
        /// </summary>
        public async Task UpdateCustomerGeocodesAll()
        {
            // The whole table is materialized before the loop. The reading scope is therefore
            // already disposed while the updates run, and memory grows with the row count.
            foreach (var customer in await LoadAsync(c => c.Customer.Include(x => x.ZipCode)))
            {
                await UpdateCustomerGeocodesAsync(customer);
            }
        }

        public async Task UpdateNameGeocodesAll()
        {
            foreach (var name in await LoadAsync(c => c.Name.Include(x => x.ZipCode)))
            {
                await UpdateNameGeocodesAsync(name);
            }
        }

        public async Task UpdateVendorGeocodesAll()
        {
            foreach (var vendor in await LoadAsync(c => c.Vendor.Include(x => x.ZipCode)))
            {
                await UpdateVendorGeocodesAsync(vendor);
            }
        }

        public async Task UpdateEmployeesGeocodesAll()
        {
            foreach (var employee in await LoadAsync(c => c.Employee.Include(x => x.ZipCode)))
            {
                await UpdateEmployeeGeocodesAsync(employee);
            }
        }

        /// <summary>
        /// Reads the records untracked in a scope of their own, like the updates.
        /// </summary>
        private async Task<List<T>> LoadAsync<T>(Func<CompanyDbContext, IQueryable<T>> query) where T : class
        {
            // The scope and its context are disposed when the method returns, after ToListAsync
            // has finished. The returned entities are untracked and not attached to any live
            // context.
            using var scope = host.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<CompanyDbContext>();
            return await query(context).AsNoTracking().ToListAsync();
        }
    }
}
