/*
 * Adds customer read fields to the GraphQL Query type: an access probe, a lookup by Id, a
 * filterable list and a free-text search. Each query field returns an untracked IQueryable from a
 * fresh company context. HotChocolate middleware then applies paging, filtering, sorting or
 * first-or-default before the query runs.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.DataModels.Contacts;
using System.Linq;
using System.Linq.Dynamic.Core;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL
{
    [ExtendObjectType(Name = "Query")]
    public class CustomerQueries
    {
        /// <summary>
        /// Returns true only when the CustomersRead policy lets the call through, so a client can
        /// check its access without reading any data.
        /// </summary>
        [Authorize(Policy = "CustomersRead")]
        public bool? GetCanViewCustomers() => true;

        [Authorize(Policy = "CustomersRead")]
        [UseFirstOrDefault]
        public IQueryable<Customer> Customer(
            [Service] ICompanyDbContextFactory factory,
            string id)
        {
            return factory.CreateDbContext().Customer
                .Where(c => c.Id == id)
                .AsNoTracking();
        }

        [Authorize(Policy = "CustomersRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 50)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Customer> Customers(
            [Service] ICompanyDbContextFactory factory)
        {
            return factory.CreateDbContext().Customer
                .AsNoTracking();
        }

        [Authorize(Policy = "CustomersRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 100)]
        [UseSorting]
        public IQueryable<Customer> CustomerSearch(
            [Service] ICompanyDbContextFactory factory,
            string searchBy)
        {
            var context = factory.CreateDbContext();

            // Blank search text skips the search and lists all customers ordered by Id, which
            // gives paging a stable order.
            if (string.IsNullOrWhiteSpace(searchBy))
                return context.Customer.AsNoTracking().OrderBy(c => c.Id);

            // The helper builds the search SQL text along with its parameter values, and
            // FromSqlRaw sends those values as parameters.
            SearchHelperResults results =
                SuperSearchHelpers.GenerateSearchSql<Customer>(context, searchBy);

            return context.Customer
                .FromSqlRaw(results.Sql, results.Parameters)
                .AsNoTracking();
        }
    }
}
