/*
 * Runs the employee workflow. GetById loads an employee for viewing. New prepares an employee for
 * adding by resolving its zip code, generating an id and filling gaps from a quote record, but
 * only queues it in the repository. Validate checks the employee and any new zip code. Save then
 * writes everything in one transaction and publishes an address-change event. Callers go New or
 * GetById, then Validate, then Save, or use ValidateAndSave for the last two.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Contacts.CodeGeneration.Services;
using CalvaTra.Core.Modules.Contacts.Employees.Events;
using CalvaTra.Core.Modules.Contacts.Employees.Models;
using CalvaTra.Core.Modules.Contacts.Employees.Repositories;
using CalvaTra.Core.Modules.Contacts.Employees.Validation;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Models;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Services;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Contacts;
using HotChocolate.Language;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.Employees.Services {
  public class EmployeesService : IEmployeesService {
    private readonly IEmployeesRepository employeesRepository;
    private readonly EmployeeValidationService validation;
    private readonly IZipCodesService zipCodesService;
    private readonly CodeGeneratorService codeGenerator;
    private readonly EventBus eventBus;

    public EmployeesService(
        IEmployeesRepository employeesRepository,
        EmployeeValidationService validation,
        IZipCodesService zipCodesService,
        CodeGeneratorService codeGenerator,
        EventBus eventBus) {
      this.employeesRepository = employeesRepository;
      this.validation = validation;
      this.zipCodesService = zipCodesService;
      this.codeGenerator = codeGenerator;
      this.eventBus = eventBus;
    }

    /// <summary>
    /// Loads a tracked employee with its zip code, so later edits can be saved. Returns null when
    /// no employee has the id, and a null ZipCodeResult when there is no zip.
    /// </summary>
    public async Task<EmployeeResult> GetById(string id) {
      var employee = await employeesRepository.GetById(id);
      if (employee == null) return null;
      var result = new EmployeeResult {
        State = EntityState.View,
        Data = employee,
        ZipCodeResult = employee.ZipCode != null
          ? new ZipCodeResult {
            State = EntityState.View,
            Data = employee.ZipCode
          } : null
      };
      return result;
    }

    public async Task<EmployeeResult> New(Employee employee, string quoteRecordId = "\"") {
      // Any quote record id that does not begin with a double-quote character is rejected before
      // any work is done.
      if (!quoteRecordId.StartsWith("\"")) throw new ArgumentException($"Invalid quote record '{quoteRecordId}'");
      // The nested zip code's Id wins over ZipCodeId when both are set.
      var zipCodeId = employee.ZipCode?.Id ?? employee.ZipCodeId;
      ZipCodeResult zipResult = null;
      if (!string.IsNullOrWhiteSpace(zipCodeId)) {
        zipResult = await zipCodesService.GetById(zipCodeId);
        // A stored zip code replaces the nested object. A zip id that is not found, with no nested
        // object, leaves zipResult null.
        if (zipResult != null) {
          employee.ZipCode = zipResult.Data;
        } else if (employee.ZipCode != null) {
          zipResult = await zipCodesService.New(employee.ZipCode);
        }
      }
      // An id is generated only when the caller left it blank.
      if (employee.Id.IsNullOrWhitespace()) {
        employee.Id = codeGenerator.GetCode(employee);
      }

      var quoteRecord = await employeesRepository.GetById(quoteRecordId);
      // The lookup always runs. A missing record throws unless the id is exactly the default
      // single quote character.
      if (quoteRecord == null && quoteRecordId != "\"") throw new ArgumentException($"Invalid quote record '{quoteRecordId}'");

      if (quoteRecord != null) {
        new EmployeeQuoteRecordMapper().Map(quoteRecord, employee);
      }

      // Only queued in the context. Nothing is written until Save.
      employeesRepository.Add(employee);

      return new EmployeeResult {
        State = EntityState.Add,
        Data = employee,
        ZipCodeResult = zipResult
      };
    }

    public Task<bool> Delete(EmployeeResult employee) => employeesRepository.Delete(employee.Data);

    public async Task<EmployeeValidateResult> Validate(EmployeeResult employeeResult) {
      var employee = employeeResult.Data;
      var validationResult = await validation.Validate(employee, employeeResult.GenerateValidationContext());
      // The zip code is validated only when it is new. Its result is stored under the child key
      // "ZipCode", which Save reads back.
      if (employeeResult.ZipCodeResult?.State == EntityState.Add) {
        var zipValidate = await zipCodesService.Validate(employeeResult.ZipCodeResult);
        validationResult.AddChild("ZipCode", zipValidate);
      }

      // Data is null when validation fails, and that makes Save return without writing.
      return new EmployeeValidateResult {
        Data = validationResult.IsValid ? employee : null,
        Result = employeeResult,
        Validation = validationResult
      };
    }

    public async Task<EmployeeSaveResult> ValidateAndSave(EmployeeResult employeeResult) {
      var validateResult = await Validate(employeeResult);
      return await Save(validateResult);
    }

    public async Task<EmployeeSaveResult> Save(EmployeeValidateResult validateResult) {
      var employee = validateResult.Data;
      if (employee == null || !validateResult.IsValid) {
        return EmployeeSaveResult.FromValidationResult(validateResult);
      }
      // Changed fields are captured before the zip code assignment and the save below.
      var changedFields = employeesRepository.ChangedFields(employee);

      // This does nothing if a transaction is already open. The repository commits only a
      // transaction it opened itself.
      await employeesRepository.BeginTransaction();

      const string zipKey = "ZipCode";
      // The new zip code is saved first, so its Id can be set on the employee before the employee
      // is saved.
      if (validateResult.Result.ZipCodeResult?.State == EntityState.Add && validateResult.Validation.HasChild(zipKey)) {
        var zipValidation = validateResult.Validation.GetChild<ZipCodeValidationResult>(zipKey);
        await zipCodesService.Save(zipValidation);
        employee.ZipCodeId = zipValidation.Data.Id;
        employee.ZipCode = zipValidation.Data;
      }

      await employeesRepository.Save(employee);

      // The event is published only after the commit, and only when StreetAddress or ZipCodeId
      // changed.
      if (changedFields.AnyKeys(nameof(employee.StreetAddress), nameof(employee.ZipCodeId)))
        await eventBus.PublishAsync(new EmployeeAddressChangeEvent(employee));
      
      return EmployeeSaveResult.FromValidationResult(validateResult);
    }

    public IQueryable<Employee> SearchBy(string searchBy, bool untracked = false) => employeesRepository.SearchBy(searchBy, untracked);
    public Task<bool> Exists(string id) => employeesRepository.Exists(id);

  }
}
