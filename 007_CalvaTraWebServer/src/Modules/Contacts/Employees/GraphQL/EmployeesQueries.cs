/*
 * Adds employee read fields to the GraphQL Query type: an access probe, a lookup by Id, a paged
 * filterable list, a search backed by generated SQL, and a count. The query fields hand back an
 * IQueryable from a new company context. The HotChocolate paging, filtering and sorting middleware
 * then finishes the query before it runs.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.DataModels.Contacts;
using System;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using HotChocolate;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Data;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.WebServer.Modules.Contacts.Employees.GraphQL
{
    [ExtendObjectType(Name = "Query")]
    public class EmployeesQueries
    {
        /// <summary>
        /// Answers true only once the EmployeesRead policy has allowed the call.
        /// </summary>
        [Authorize(Policy = "EmployeesRead")]
        public bool? GetCanViewEmployees() => true;

        [Authorize(Policy = "EmployeesRead")]
        [UseFirstOrDefault]
        public IQueryable<Employee> Employee(
            [Service] ICompanyDbContextFactory factory,
            string id)
        {
            return factory.CreateDbContext().Employee
                .Where(e => e.Id == id)
                .AsNoTracking();
        }

        [Authorize(Policy = "EmployeesRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 50)]
        [UseFiltering]
        [UseSorting]
        public IQueryable<Employee> Employees(
            [Service] ICompanyDbContextFactory factory)
        {
            return factory.CreateDbContext().Employee
                .AsNoTracking();
        }

        [Authorize(Policy = "EmployeesRead")]
        [UsePaging(MaxPageSize = 200, DefaultPageSize = 100)]
        [UseSorting]
        public IQueryable<Employee> EmployeeSearch(
            [Service] ICompanyDbContextFactory factory,
            string searchBy)
        {
            var context = factory.CreateDbContext();

            // Without search text, all employees come back ordered by Id, so pages stay stable.
            if (string.IsNullOrWhiteSpace(searchBy))
                return context.Employee.OrderBy(e => e.Id);

            // The search SQL and its parameters come from the shared helper and run through
            // FromSqlRaw.
            SearchHelperResults results =
                SuperSearchHelpers.GenerateSearchSql<Employee>(context, searchBy);

            return context.Employee
                .FromSqlRaw(results.Sql, results.Parameters)
                .AsNoTracking();
        }

        [Authorize(Policy = "EmployeesRead")]
        public async Task<long?> EmployeeCount(
            [Service] ICompanyDbContextFactory factory)
        {
            var context = factory.CreateDbContext();
            // Counts only employees whose TerminationDate is null, and returns the total as a
            // long.
            return await context.Employee
                .LongCountAsync(e => e.TerminationDate == null);
        }
    }
}
