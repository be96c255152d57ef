/*
 * Save result for employees. FromValidationResult copies data, result and validation, so a save
 * that is skipped still returns the validation errors.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Employees.Models {
  public class EmployeeSaveResult : SaveResult<Employee, EmployeeResult> {
    public static EmployeeSaveResult FromValidationResult(EmployeeValidateResult validateResult) => new EmployeeSaveResult {
      Data = validateResult.Data,
      Result = validateResult.Result,
      Validation = validateResult.Validation
    };
  }
}
