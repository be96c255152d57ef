/*
 * Employee data access: the shared string-keyed get, save, exists, query and delete contracts,
 * plus a search returning an optionally untracked query.
 */
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Employees.Repositories;

public interface IEmployeesRepository :
    IEntityGetRepository<Employee, string>,
    IEntitySaveRepository<Employee>,
    IEntityExistsRepository<string>,
    IEntityQueryableRepository<Employee>,
    IEntityDeleteRepository<Employee>
{
    IQueryable<Employee> SearchBy(string searchBy, bool untracked = false);
}
