/*
 * Copies a Job into a JobValidate so that the job validators can read its fields. Only the
 * Job-to-JobValidate direction produces a value. The reverse conversion and both in-place
 * overloads throw NotSupportedException, so callers must use the overload that returns a new
 * JobValidate. JobValidationService calls that overload before every validation run. As a result,
 * what validators can see of a job is limited to the properties copied here.
 */
using System;
using CalvaTra.API.Validation.Models;
using CalvaTra.DataModels.Jobs;
using SolidMapper;

namespace CalvaTra.Core.Modules.Jobs.Validation.Mappers;

/// <summary>
/// The mapper interface requires members for both directions and for in-place filling. Every member
/// except Map(Job) throws at runtime, so a generic caller that picks another overload fails instead
/// of getting partial data.
/// </summary>
public class JobValidateMapper : IMapper<JobValidate, Job>
{
    /// <summary>
    /// Converting a JobValidate back into a Job is not supported; any call throws
    /// NotSupportedException whatever the input, including null.
    /// </summary>
    public Job Map(JobValidate source)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Builds a new JobValidate by assigning each listed property directly from the source, with no
    /// conversion, defaulting or trimming. A null source throws NullReferenceException on the first
    /// property read. Values are assigned as they are, so for reference-typed members the
    /// JobValidate and the Job point at the same objects.
    /// </summary>
    public JobValidate Map(Job source)
    {
        // When a property is added to Job and a validator needs it, it must also be added here.
        // Any property left out keeps the JobValidate default, so a validator reading it sees null
        // or zero instead of the job's value.
        return new JobValidate
               {
                   Id = source.Id,
                   Name = source.Name,
                   NameCont = source.NameCont,
                   StreetAddress = source.StreetAddress,
                   ZipCodeId = source.ZipCodeId,
                   ZipExt = source.ZipExt,
                   CustomerId = source.CustomerId,
                   Customer = source.Customer,
                   ZipCode = source.ZipCode,
                   JobPhone = source.JobPhone,
                   SalespersonId = source.SalespersonId,
                   AwardDate = source.AwardDate,
                   EndDate = source.EndDate,
                   CostFromScheduling = source.CostFromScheduling,
                   ContactPerson = source.ContactPerson,
                   Type = source.Type,
                   FixedOty = source.FixedOty,
                   TrimSize = source.TrimSize,
                   BookPages = source.BookPages,
                   ManuscriptPages = source.ManuscriptPages,
                   ShipResidentialCommercial = source.ShipResidentialCommercial,
                   NumberOfColors = source.NumberOfColors,
                   NumberOfCopies = source.NumberOfCopies,
                   SubcontractDisc = source.SubcontractDisc,
                   LaborBillCode = source.LaborBillCode,
                   BillCodeDetailCombineSubJobclass = source.BillCodeDetailCombineSubJobclass,
                   InspectionDescription = source.InspectionDescription,
                   InspectionDate = source.InspectionDate,
                   Building = source.Building,
                   GroupId = source.GroupId,
                   JobClassId = source.JobClassId,
                   Spare1 = source.Spare1,
                   EstimatedHours = source.EstimatedHours,
                   ChangeOrders = source.ChangeOrders,
                   AmountChangeOrders = source.AmountChangeOrders,
                   ContractedPrice = source.ContractedPrice,
                   CommissionDollars = source.CommissionDollars,
                   CommissionPercent = source.CommissionPercent,
                   RetainerPercent = source.RetainerPercent,
                   TaxCode = source.TaxCode,
                   CustomerTypeId = source.CustomerTypeId,
                   DateStarted = source.DateStarted,
                   DepartmentId = source.DepartmentId,
                   OhCode1 = source.OhCode1,
                   OhCode2 = source.OhCode2,
                   OhCode3 = source.OhCode3,
                   OhCode4 = source.OhCode4,
                   FixedOverhead = source.FixedOverhead,
                   LaborSaleGlAccountId = source.LaborSaleGlAccountId,
                   MaterialSaleGlAccountId = source.MaterialSaleGlAccountId,
                   SubContractSaleGlAccountId = source.SubContractSaleGlAccountId,
                   ScaleWage = source.ScaleWage,
                   Advertiser = source.Advertiser,
                   QuoteNumber = source.QuoteNumber,
                   QuoteDate = source.QuoteDate,
                   CallAnsweredBy = source.CallAnsweredBy,
                   Foreman = source.Foreman,
                   JobDescription1 = source.JobDescription1,
                   JobDescription2 = source.JobDescription2,
                   JobDescription3 = source.JobDescription3,
                   JobDescription4 = source.JobDescription4,
                   JobDescription5 = source.JobDescription5,
                   LaborBillingRate1 = source.LaborBillingRate1,
                   LaborBillingRate2 = source.LaborBillingRate2,
                   LaborBillingRate3 = source.LaborBillingRate3,
                   MaterialDiscountPercent = source.MaterialDiscountPercent,
                   CustomerPo = source.CustomerPo,
                   CustomerTerms = source.CustomerTerms,
                   JobDates1 = source.JobDates1,
                   JobDates2 = source.JobDates2,
                   JobDates3 = source.JobDates3,
                   JobDates4 = source.JobDates4,
                   JobDates5 = source.JobDates5,
                   JobDates6 = source.JobDates6,
                   JobDates7 = source.JobDates7,
                   JobDates8 = source.JobDates8,
                   LastDateBilled = source.LastDateBilled,
                   LastBillRefBilled = source.LastBillRefBilled,
                   LastMatRefBilled = source.LastMatRefBilled,
                   LastTimeRefBilled = source.LastTimeRefBilled,
                   DateCompleted1 = source.DateCompleted1,
                   AmountToBill1 = source.AmountToBill1,
                   BillDescription1 = source.BillDescription1,
                   DateCompleted2 = source.DateCompleted2,
                   AmountToBill2 = source.AmountToBill2,
                   BillDescription2 = source.BillDescription2,
                   DateCompleted3 = source.DateCompleted3,
                   AmountToBill3 = source.AmountToBill3,
                   BillDescription3 = source.BillDescription3,
                   DateCompleted4 = source.DateCompleted4,
                   AmountToBill4 = source.AmountToBill4,
                   BillDescription4 = source.BillDescription4,
                   Description0 = source.Description0,
                   Description1 = source.Description1,
                   Description2 = source.Description2,
                   Description3 = source.Description3,
                   Description4 = source.Description4,
                   Description5 = source.Description5,
                   Description6 = source.Description6,
                   Description7 = source.Description7,
                   Description8 = source.Description8,
                   Description9 = source.Description9
               };
    }

    /// <summary>
    /// Filling an existing JobValidate in place is not supported and always throws; callers needing
    /// a copy must use the returning overload.
    /// </summary>
    public void Map(Job source, JobValidate target)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Writing validation data back into an existing Job is not supported either; it throws
    /// NotSupportedException without touching the target.
    /// </summary>
    public void Map(JobValidate source, Job target)
    {
        throw new NotSupportedException();
    }
}
