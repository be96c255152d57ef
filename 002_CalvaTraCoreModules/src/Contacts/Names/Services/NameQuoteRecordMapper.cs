/*
 * Merges a quote record's name details into a new name by copying each value the source has into
 * the target, property by property, but only where the target's own value is empty. Each property
 * is checked on its own, so the order of the checks does not matter. A partly filled target ends
 * up with its own values plus the source's values for the gaps. Every string property counts as
 * empty when null or whitespace; ShipResidentialCommercial alone is tested against null. Both
 * objects are read directly, so neither may be null.
 */
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.Contacts;
using SolidMapper;

namespace CalvaTra.Core.Modules.Contacts.Names.Services
{
    /// <summary>
    /// Fills only the empty details of a new name from a quote record; values the target already
    /// has are never overwritten. A string counts as empty when null or whitespace only.
    /// </summary>
    public class NameQuoteRecordMapper : IMapper<Name, Name>
    {
        /// <summary>
        /// Writes into target in place and returns nothing. Id, FullName, ZipCode, BirthDate,
        /// DeathDate, SalesTaxExpire and Locations are not touched here, so the target keeps
        /// whatever it had for them, even when empty. Where both sides are empty, the target keeps
        /// its own empty value as it is, so a whitespace string is not turned into null.
        /// </summary>
        public void Map(Name source, Name target)
        {
            // Example: source Attention "A" and target Attention "  " give target "A"; source "A"
            // and target "B" leave "B"; source null and target "  " leave "  ".
            if (!source.Attention.IsNullOrWhitespace() && target.Attention.IsNullOrWhitespace())
            {
                target.Attention = source.Attention;
            }

            if (!source.StreetAddress.IsNullOrWhitespace() && target.StreetAddress.IsNullOrWhitespace())
            {
                target.StreetAddress = source.StreetAddress;
            }

            // Only the zip code id is copied; the target's ZipCode object, if any, is left as it
            // was.
            if (!source.ZipCodeId.IsNullOrWhitespace() && target.ZipCodeId.IsNullOrWhitespace())
            {
                target.ZipCodeId = source.ZipCodeId;
            }

            if (!source.ZipExt.IsNullOrWhitespace() && target.ZipExt.IsNullOrWhitespace())
            {
                target.ZipExt = source.ZipExt;
            }

            // Values are copied without trimming, so a source value with surrounding spaces
            // arrives as it is.
            if (!source.Email.IsNullOrWhitespace() && target.Email.IsNullOrWhitespace())
            {
                target.Email = source.Email;
            }

            if (!source.Phone.IsNullOrWhitespace() && target.Phone.IsNullOrWhitespace())
            {
                target.Phone = source.Phone;
            }

            if (!source.PrintCode.IsNullOrWhitespace() && target.PrintCode.IsNullOrWhitespace())
            {
                target.PrintCode = source.PrintCode;
            }

            if (!source.Title.IsNullOrWhitespace() && target.Title.IsNullOrWhitespace())
            {
                target.Title = source.Title;
            }

            if (!source.GreetingName.IsNullOrWhitespace() && target.GreetingName.IsNullOrWhitespace())
            {
                target.GreetingName = source.GreetingName;
            }

            if (!source.Comment.IsNullOrWhitespace() && target.Comment.IsNullOrWhitespace())
            {
                target.Comment = source.Comment;
            }

            if (!source.MultiCodeY.IsNullOrWhitespace() && target.MultiCodeY.IsNullOrWhitespace())
            {
                target.MultiCodeY = source.MultiCodeY;
            }

            if (!source.MultiCodeZ.IsNullOrWhitespace() && target.MultiCodeZ.IsNullOrWhitespace())
            {
                target.MultiCodeZ = source.MultiCodeZ;
            }

            // The customer and name ids below are copied as plain strings; nothing here checks
            // that they point at existing records.
            if (!source.BillTo0CustomerId.IsNullOrWhitespace() && target.BillTo0CustomerId.IsNullOrWhitespace())
            {
                target.BillTo0CustomerId = source.BillTo0CustomerId;
            }

            if (!source.BillTo1CustomerId.IsNullOrWhitespace() && target.BillTo1CustomerId.IsNullOrWhitespace())
            {
                target.BillTo1CustomerId = source.BillTo1CustomerId;
            }

            if (!source.FatherNameId.IsNullOrWhitespace() && target.FatherNameId.IsNullOrWhitespace())
            {
                target.FatherNameId = source.FatherNameId;
            }

            if (!source.MotherNameId.IsNullOrWhitespace() && target.MotherNameId.IsNullOrWhitespace())
            {
                target.MotherNameId = source.MotherNameId;
            }

            if (!source.Sex.IsNullOrWhitespace() && target.Sex.IsNullOrWhitespace())
            {
                target.Sex = source.Sex;
            }

            if (!source.Fax.IsNullOrWhitespace() && target.Fax.IsNullOrWhitespace())
            {
                target.Fax = source.Fax;
            }

            if (!source.OldId.IsNullOrWhitespace() && target.OldId.IsNullOrWhitespace())
            {
                target.OldId = source.OldId;
            }

            // The ten spare fields follow the same rule one by one, so a source with only Spare3
            // set fills only an empty Spare3.
            if (!source.Spare0.IsNullOrWhitespace() && target.Spare0.IsNullOrWhitespace())
            {
                target.Spare0 = source.Spare0;
            }

            if (!source.Spare1.IsNullOrWhitespace() && target.Spare1.IsNullOrWhitespace())
            {
                target.Spare1 = source.Spare1;
            }

            if (!source.Spare2.IsNullOrWhitespace() && target.Spare2.IsNullOrWhitespace())
            {
                target.Spare2 = source.Spare2;
            }

            if (!source.Spare3.IsNullOrWhitespace() && target.Spare3.IsNullOrWhitespace())
            {
                target.Spare3 = source.Spare3;
            }

            if (!source.Spare4.IsNullOrWhitespace() && target.Spare4.IsNullOrWhitespace())
            {
                target.Spare4 = source.Spare4;
            }

            if (!source.Spare5.IsNullOrWhitespace() && target.Spare5.IsNullOrWhitespace())
            {
                target.Spare5 = source.Spare5;
            }

            if (!source.Spare6.IsNullOrWhitespace() && target.Spare6.IsNullOrWhitespace())
            {
                target.Spare6 = source.Spare6;
            }

            if (!source.Spare7.IsNullOrWhitespace() && target.Spare7.IsNullOrWhitespace())
            {
                target.Spare7 = source.Spare7;
            }

            if (!source.Spare8.IsNullOrWhitespace() && target.Spare8.IsNullOrWhitespace())
            {
                target.Spare8 = source.Spare8;
            }

            if (!source.Spare9.IsNullOrWhitespace() && target.Spare9.IsNullOrWhitespace())
            {
                target.Spare9 = source.Spare9;
            }

            if (!source.ContactPerson.IsNullOrWhitespace() && target.ContactPerson.IsNullOrWhitespace())
            {
                target.ContactPerson = source.ContactPerson;
            }

            if (!source.FedId.IsNullOrWhitespace() && target.FedId.IsNullOrWhitespace())
            {
                target.FedId = source.FedId;
            }

            if (!source.SubscriptionCode.IsNullOrWhitespace() && target.SubscriptionCode.IsNullOrWhitespace())
            {
                target.SubscriptionCode = source.SubscriptionCode;
            }

            if (!source.BillCode.IsNullOrWhitespace() && target.BillCode.IsNullOrWhitespace())
            {
                target.BillCode = source.BillCode;
            }

            if (!source.MessageImprintNumber.IsNullOrWhitespace() && target.MessageImprintNumber.IsNullOrWhitespace())
            {
                target.MessageImprintNumber = source.MessageImprintNumber;
            }

            // Unlike the string checks, this one uses a null test, so any non-null source value is
            // copied and any non-null target value is kept.
            if (source.ShipResidentialCommercial != null && target.ShipResidentialCommercial == null)
            {
                target.ShipResidentialCommercial = source.ShipResidentialCommercial;
            }

            if (!source.SecondaryAddress.IsNullOrWhitespace() && target.SecondaryAddress.IsNullOrWhitespace())
            {
                target.SecondaryAddress = source.SecondaryAddress;
            }

            if (!source.TaxStatus.IsNullOrWhitespace() && target.TaxStatus.IsNullOrWhitespace())
            {
                target.TaxStatus = source.TaxStatus;
            }

            if (!source.TaxNumber.IsNullOrWhitespace() && target.TaxNumber.IsNullOrWhitespace())
            {
                // TaxStatus and TaxNumber are filled independently, so a target can end up with
                // the source's tax status beside its own tax number.
                target.TaxNumber = source.TaxNumber;
            }
        }
    }
}
