/*
 * Employee workflow in typed stages keyed by string id: New wraps an employee in an
 * EmployeeResult, Validate yields an EmployeeValidateResult, and Save accepts only that;
 * ValidateAndSave does both.
 */
using CalvaTra.Core.Modules.Contacts.Employees.Models;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Employees.Services;

public interface IEmployeesService
{
    /// <summary>
    /// Used as the quoteRecordId for New whenever the caller passes none.
    /// </summary>
    public const string DefaultQuoteRecordId = "\"";

    Task<EmployeeResult> GetById(string id);

    Task<EmployeeResult> New(Employee employee, string quoteRecordId = DefaultQuoteRecordId);

    Task<EmployeeValidateResult> Validate(EmployeeResult employeeResult);

    Task<EmployeeSaveResult> ValidateAndSave(EmployeeResult employeeResult);

    Task<EmployeeSaveResult> Save(EmployeeValidateResult validateResult);

    Task<bool> Delete(EmployeeResult employee);

    IQueryable<Employee> SearchBy(string searchBy, bool untracked = false);
    Task<bool> Exists(string id);
}
