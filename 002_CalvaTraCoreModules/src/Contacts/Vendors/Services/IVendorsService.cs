/*
 * Vendor workflow in typed stages keyed by string id: New wraps a vendor in a VendorResult,
 * Validate yields a VendorValidateResult, and Save accepts only that; ValidateAndSave does both.
 */
using CalvaTra.Core.Modules.Contacts.Vendors.Models;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Services;

public interface IVendorsService
{
    /// <summary>
    /// Used as the quoteRecordId for New whenever the caller passes none.
    /// </summary>
    public const string DefaultQuoteRecordId = "\"";

    Task<VendorResult> GetById(string id);

    Task<VendorResult> New(Vendor vendor, string quoteRecordId = DefaultQuoteRecordId);

    Task<VendorValidateResult> Validate(VendorResult vendorResult);

    Task<VendorSaveResult> ValidateAndSave(VendorResult vendorResult);

    Task<VendorSaveResult> Save(VendorValidateResult validateResult);

    Task<bool> Delete(VendorResult vendor);

    IQueryable<Vendor> SearchBy(string searchBy, bool untracked = false);
    Task<bool> Exists(string id);
}
