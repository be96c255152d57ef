using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Database;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.Employees.Repositories {
  public class EmployeesRepository : IEmployeesRepository {
    private readonly CompanyDbContext context;
    /// <summary>
    /// Set only when this repository starts the transaction, so Save commits only a transaction it
    /// owns.
    /// </summary>
    private IDbContextTransaction transaction;

    public EmployeesRepository(CompanyDbContext context) {
      this.context = context;
    }

    public EntityChangedFields ChangedFields(Employee employee) => context.ChangedFields(employee);

    public async Task BeginTransaction() {
      // An existing ambient transaction is reused and left for its owner to commit.
      if (context.Database.CurrentTransaction is { }) return;
      transaction = await context.Database.BeginTransactionAsync();
    }

    public void Add(Employee entity) {
      context.Employee.Add(entity);
    }

    /// <summary>
    /// Results are untracked only when the untracked flag is set.
    /// </summary>
    public async Task<IEnumerable<Employee>> GetByIds(IEnumerable<string> ids, bool untracked = false) =>
      await GetQueryable(untracked)
        .Include(n => n.ZipCode)
        .Where(n => ids.Contains(n.Id))
        .ToListAsync();

    public async Task<bool> Save(Employee employee) {
      var qtyChanges = await context.SaveChangesAsync();
      if (transaction != null) {
        await transaction.CommitAsync();
        await transaction.DisposeAsync();
        transaction = null;
      }

      // True when at least one row was written. A save with no pending changes returns false but
      // still commits.
      return qtyChanges >= 1;
    }

    public async Task<bool> Delete(Employee employee) {
      // Only entities this context already tracks can be deleted. An untracked instance, such as
      // one from GetById with the untracked flag set, returns false.
      if (!context.Employee.Local.Contains(employee)) return false;
      context.Employee.Remove(employee);
      return await context.SaveChangesAsync() > 0;
    }

    public IQueryable<Employee> GetQueryable(bool untracked = false) => SearchBy(null, untracked);

    public IQueryable<Employee> SearchBy(string searchBy, bool untracked = false) {
      IQueryable<Employee> queryable;
      if (searchBy.IsNullOrWhitespace()) {
        queryable = context.Employee.AsQueryable();
      } else {
        var search = context.GenerateSearchSql<Employee>(searchBy);
        // The search SQL is passed with its parameters, not built by joining strings in here.
        queryable = context.Employee.FromSqlRaw(search.Sql, search.Parameters);
      }
      if (untracked) queryable = queryable.AsNoTracking();
      return queryable;
    }

    public Task<bool> Exists(string id) => context.Employee.AnyAsync(e => e.Id == id);
    /// <summary>
    /// Untracked only when the flag is set. Changes to an untracked entity are not saved
    /// unless it is attached again.
    /// </summary>
    public Task<Employee> GetById(string id, bool untracked = false) => GetQueryable(untracked).Include(n => n.ZipCode).FirstOrDefaultAsync(n => n.Id == id);
  }
}
