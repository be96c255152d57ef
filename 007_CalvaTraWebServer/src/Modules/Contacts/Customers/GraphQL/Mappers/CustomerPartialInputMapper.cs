/*
 * Copies onto an existing Customer only the fields that a partial update input sets, and leaves
 * every null field with its stored value. Unlike the full input mapper, it never turns null into
 * an empty string or zero, and it offers no overload that builds a new Customer. A changed zip
 * code is recorded by its id alone: the loaded ZipCode object is dropped, so the new id is the
 * only link. Callers load the customer first, call Map, then save.
 */
using CalvaTra.DataModels.Contacts;
using SolidMapper;

namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Mappers
{
    /// <summary>
    /// Maps a partial update onto an existing Customer. Only fields the client sent (non-null) are
    /// written; everything else keeps its stored value.
    /// </summary>
    public class CustomerPartialInputMapper : IMapper<Inputs.CustomerUpdatePartialInput, Customer>
    {
        /// <summary>
        /// Null means "leave unchanged"; sending an empty string clears a field. Another zip code
        /// is linked by its id alone.
        /// </summary>
        public void Map(Inputs.CustomerUpdatePartialInput source, Customer target)
        {
            // Name here is the nullable one that hides the base's Name, so leaving it out keeps
            // the stored name. The full mapper always writes it.
            if (source.Name != null)
                target.Name = source.Name;

            // Comparing ids means that resending the current zip code leaves the loaded ZipCode
            // object alone. Only the input zip code's Id is read; its other fields are ignored.
            if (source.ZipCode != null && target.ZipCodeId != source.ZipCode.Id)
            {
                target.ZipCodeId = source.ZipCode.Id;
                // Clearing the navigation means the previously loaded zip code object no longer
                // disagrees with the new ZipCodeId.
                target.ZipCode = null;
            }

            if (source.Attention != null)
                target.Attention = source.Attention;

            if (source.StreetAddress != null)
                target.StreetAddress = source.StreetAddress;

            if (source.ZipExt != null)
                target.ZipExt = source.ZipExt;

            if (source.Email != null)
                target.Email = source.Email;

            if (source.OfficePhone != null)
                target.OfficePhone = source.OfficePhone;

            if (source.HomePhone != null)
                target.HomePhone = source.HomePhone;

            if (source.PrintCode != null)
                target.PrintCode = source.PrintCode;

            // The target takes a plain value, as the full mapper's "?? 0" shows, so the value is
            // unwrapped here. Sending 0 does set the limit to zero, because only null is skipped.
            if (source.CreditLimit != null)
                target.CreditLimit = source.CreditLimit.Value;

            // The entity accepts null here, as the full mapper's direct copy shows, but this test
            // means a partial update can set true or false and cannot put null back.
            if (source.AllowLateCharge != null)
                target.AllowLateCharge = source.AllowLateCharge;

            if (source.TaxStatus != null)
                target.TaxStatus = source.TaxStatus;

            if (source.DiscountLevel != null)
                target.DiscountLevel = source.DiscountLevel;

            if (source.RemainOnFile != null)
                target.RemainOnFile = source.RemainOnFile;

            if (source.ShipVia != null)
                target.ShipVia = source.ShipVia;

            if (source.Terms != null)
                target.Terms = source.Terms;

            if (source.SalespersonId != null)
                target.SalespersonId = source.SalespersonId;

            if (source.Advertiser != null)
                target.Advertiser = source.Advertiser;

            if (source.ShipToNameId != null)
                target.ShipToNameId = source.ShipToNameId;

            // An explicit empty string is stored as sent. Null, as elsewhere, keeps the stored
            // type id, so this mapper cannot clear it to null.
            if (source.CustomerTypeId != null)
                target.CustomerTypeId = source.CustomerTypeId;

            if (source.Message1 != null)
                target.Message1 = source.Message1;

            if (source.Message2 != null)
                target.Message2 = source.Message2;

            if (source.Message3 != null)
                target.Message3 = source.Message3;

            if (source.Alert != null)
                target.Alert = source.Alert;

            if (source.ContactPerson != null)
                target.ContactPerson = source.ContactPerson;

            if (source.ContactType != null)
                target.ContactType = source.ContactType;

            if (source.Billing != null)
                target.Billing = source.Billing;

            if (source.Commission != null)
                target.Commission = source.Commission;

            if (source.Zone != null)
                target.Zone = source.Zone;

            if (source.Fax != null)
                target.Fax = source.Fax;

            // Like AllowLateCharge, this is copied as the nullable value it is, and only when the
            // caller sent one.
            if (source.ShipResidentialCommercial != null)
                target.ShipResidentialCommercial = source.ShipResidentialCommercial;

            if (source.OldId != null)
                target.OldId = source.OldId;

            if (source.ChurchGroup != null)
                target.ChurchGroup = source.ChurchGroup;

            if (source.ScanWords != null)
                target.ScanWords = source.ScanWords;

            if (source.DriversLicenseId != null)
                target.DriversLicenseId = source.DriversLicenseId;

            if (source.NewCustomerId != null)
                target.NewCustomerId = source.NewCustomerId;

            if (source.SecondaryAddress != null)
                target.SecondaryAddress = source.SecondaryAddress;

            if (source.ShipAddress2 != null)
                target.ShipAddress2 = source.ShipAddress2;

            if (source.ShipAddress3 != null)
                target.ShipAddress3 = source.ShipAddress3;

            if (source.ShipAddress4 != null)
                target.ShipAddress4 = source.ShipAddress4;

            if (source.Prefix != null)
                target.Prefix = source.Prefix;

            if (source.Field51 != null)
                target.Field51 = source.Field51;

            if (source.Field52 != null)
                target.Field52 = source.Field52;

            if (source.Field53 != null)
                target.Field53 = source.Field53;

            if (source.Field54 != null)
                target.Field54 = source.Field54;

            if (source.Field55 != null)
                target.Field55 = source.Field55;

            if (source.Field56 != null)
                target.Field56 = source.Field56;

            if (source.RecurringCharges1 != null)
                target.RecurringCharges1 = source.RecurringCharges1;

            // Any field that is not tested in this method is never written by a partial update. A
            // field added to CustomerInputBase therefore needs its own block here as well as a
            // line in the full mapper.
            if (source.AutoAddItemsToInvoice != null)
                target.AutoAddItemsToInvoice = source.AutoAddItemsToInvoice;
        }
    }
}
