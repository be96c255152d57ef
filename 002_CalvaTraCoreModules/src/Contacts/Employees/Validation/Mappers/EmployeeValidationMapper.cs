/*
 * Builds an EmployeeValidate from an Employee so the employee validation can check it. Map copies
 * each listed member straight across by the same name, with no trimming, defaulting or lookups.
 * The zip code mapper is taken through the constructor and stored, but Map itself copies only
 * scalar members of the employee.
 */
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Validation.Mappers;
using CalvaTra.DataModels.Contacts;
using SolidMapper;

namespace CalvaTra.Core.Modules.Contacts.Employees.Validation.Mappers {
  /// <summary>
  /// The type arguments are ordered target first and source second: Map takes an Employee and
  /// returns an EmployeeValidate.
  /// </summary>
  public class EmployeeValidationMapper : IMapper<EmployeeValidate, Employee> {

    private readonly ZipCodeValidateMapper zipCodeMapper;

    public EmployeeValidationMapper(ZipCodeValidateMapper zipCodeMapper) {
      this.zipCodeMapper = zipCodeMapper;
    }

    /// <summary>
    /// A null source throws NullReferenceException at the first member access. Each call returns a
    /// new object, so editing the result does not change the source entity.
    /// </summary>
    public EmployeeValidate Map(Employee source) {
      // Only the members listed here are copied. Any other member of EmployeeValidate keeps its
      // default value, and a null in the source stays null in the result.
      return new EmployeeValidate {
        Id = source.Id,
        Name = source.Name,
        StreetAddress = source.StreetAddress,
        ZipExt = source.ZipExt,
        Email = source.Email,
        Phone = source.Phone,
        Ss = source.Ss,
        MaritalStatus = source.MaritalStatus,
        PayFrequency = source.PayFrequency,
        FedDependents = source.FedDependents,
        StateCredit = source.StateCredit,
        BirthDate = source.BirthDate,
        HireDate = source.HireDate,
        TerminationDate = source.TerminationDate,
        ReviewDate = source.ReviewDate,
        LastRaiseDate = source.LastRaiseDate,
        ExtraFedWh = source.ExtraFedWh,
        FedWhExempt = source.FedWhExempt,
        StateId = source.StateId,
        ExtraStateWh = source.ExtraStateWh,
        StateExempt = source.StateExempt,
        OtherStateId = source.OtherStateId,
        ExtraOtherStateWh = source.ExtraOtherStateWh,
        OtherStateExempt = source.OtherStateExempt,
        LocalWhId = source.LocalWhId,
        ExtraLocalWh = source.ExtraLocalWh,
        LocalWhExempt = source.LocalWhExempt,
        OtherWh1 = source.OtherWh1,
        ExtraOtherWh1 = source.ExtraOtherWh1,
        OtherWhExempt1 = source.OtherWhExempt1,
        OtherWh2 = source.OtherWh2,
        ExtraOtherWh2 = source.ExtraOtherWh2,
        OtherWhExempt2 = source.OtherWhExempt2,
        DedEarn1 = source.DedEarn1,
        PayDedAmt1 = source.PayDedAmt1,
        TotalToDeduct1 = source.TotalToDeduct1,
        DedEarn2 = source.DedEarn2,
        PayDedAmt2 = source.PayDedAmt2,
        TotalToDeduct2 = source.TotalToDeduct2,
        PayEarn3 = source.PayEarn3,
        PayDedAmt3 = source.PayDedAmt3,
        TotalToDeduct3 = source.TotalToDeduct3,
        PayEarn4 = source.PayEarn4,
        PayDedAmt4 = source.PayDedAmt4,
        TotalToDeduct4 = source.TotalToDeduct4,
        DedEarn5 = source.DedEarn5,
        PayDedAmt5 = source.PayDedAmt5,
        TotalToDeduct5 = source.TotalToDeduct5,
        DedEarn6 = source.DedEarn6,
        PayDedAmt6 = source.PayDedAmt6,
        TotalToDeduct6 = source.TotalToDeduct6,
        DedEarn7 = source.DedEarn7,
        PayDedAmt7 = source.PayDedAmt7,
        TotalToDeduct7 = source.TotalToDeduct7,
        DeductOnce1 = source.DeductOnce1,
        DeductOnce2 = source.DeductOnce2,
        FicaExempt = source.FicaExempt,
        FutaExempt = source.FutaExempt,
        SuiExempt = source.SuiExempt,
        Insurance = source.Insurance,
        Classification = source.Classification,
        OtherStatus = source.OtherStatus,
        FederalStatus = source.FederalStatus,
        PensionPlan = source.PensionPlan,
        OtherDependents = source.OtherDependents,
        TimeClock = source.TimeClock,
        Note = source.Note,
        DriversLicenseId = source.DriversLicenseId,
        FederalWageAdjustment = source.FederalWageAdjustment,
        FringeBenefits = source.FringeBenefits,
        WorkmanCompId = source.WorkmanCompId,
        AutomaticVacation = source.AutomaticVacation,
        AutomaticOverTime = source.AutomaticOverTime,
        BreakItemId = source.BreakItemId,
        Custom1 = source.Custom1,
        Custom2 = source.Custom2,
        NextTimeCardToPayId = source.NextTimeCardToPayId,
      };
    }
  }
}
