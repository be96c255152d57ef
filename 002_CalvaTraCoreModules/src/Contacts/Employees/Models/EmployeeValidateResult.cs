/*
 * Validate result that pairs an employee with its EmployeeResult and validation.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Employees.Models {
  public class EmployeeValidateResult : ValidateResult<Employee, EmployeeResult> {}
}
