/*
 * Employee get result that also carries the employee's zip code as its own nested result, or null
 * when there is none.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Contacts.Employees.Validation;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Models;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Employees.Models {
  public class EmployeeResult : GetResult<Employee, EmployeeValidationContext> {
    public ZipCodeResult ZipCodeResult { get; set; }
  }
}
