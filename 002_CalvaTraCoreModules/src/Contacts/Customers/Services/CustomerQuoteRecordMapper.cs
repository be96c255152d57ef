/*
 * Merges one Customer record into another by filling only the target's empty fields from the
 * source, so a value already on the target is never replaced. Map checks a fixed list of
 * properties one at a time. Each check stands alone, so the order of the blocks does not change
 * the result, and a property with no block is never copied. For text fields, empty means null,
 * empty or whitespace. CreditLimit treats zero as empty, and two properties treat null as empty.
 */
using CalvaTra.DataModels.Contacts;
using SolidMapper;
using CalvaTra.Core.Lib.Extensions;

namespace CalvaTra.Core.Modules.Contacts.Customers.Services
{
    /// <summary>
    /// Implements the library's IMapper contract with Customer on both sides. The caller passes an
    /// existing target, and Map changes that object in place instead of building a new one.
    /// </summary>
    public class CustomerQuoteRecordMapper : IMapper<Customer, Customer>
    {

        /// <summary>
        /// Both arguments must be non-null, because every block reads source and target members
        /// without a guard. A null argument fails at the first property access. Calling Map twice
        /// with the same pair changes nothing the second time: after the first call, each copied
        /// field on the target is no longer empty, and each field that was skipped still fails the
        /// same test.
        /// </summary>
        public void Map(Customer source, Customer target)
        {
            // Example: a source Attention of "Accounts" and a target Attention of "   " gives
            // "Accounts", because whitespace counts as empty. A source of "   " with a null target
            // copies nothing, so a blank source can never wipe or overwrite a value.
            if (!source.Attention.IsNullOrWhitespace() && target.Attention.IsNullOrWhitespace())
            {
                target.Attention = source.Attention;
            }

            if (!source.StreetAddress.IsNullOrWhitespace() && target.StreetAddress.IsNullOrWhitespace())
            {
                target.StreetAddress = source.StreetAddress;
            }

            // ZipCodeId and ZipExt are checked separately. A target that already has a zip code
            // can still take the source's extension, or the reverse, and end up with a pair drawn
            // from two records.
            if (!source.ZipCodeId.IsNullOrWhitespace() && target.ZipCodeId.IsNullOrWhitespace())
            {
                target.ZipCodeId = source.ZipCodeId;
            }

            if (!source.ZipExt.IsNullOrWhitespace() && target.ZipExt.IsNullOrWhitespace())
            {
                target.ZipExt = source.ZipExt;
            }

            if (!source.Email.IsNullOrWhitespace() && target.Email.IsNullOrWhitespace())
            {
                target.Email = source.Email;
            }

            if (!source.OfficePhone.IsNullOrWhitespace() && target.OfficePhone.IsNullOrWhitespace())
            {
                target.OfficePhone = source.OfficePhone;
            }

            if (!source.PrintCode.IsNullOrWhitespace() && target.PrintCode.IsNullOrWhitespace())
            {
                target.PrintCode = source.PrintCode;
            }

            // CreditLimit is numeric, so zero stands for unset. A source of 500 with a target of 0
            // gives 500, and a source of 500 with a target of 250 keeps 250. A source of 0 or a
            // negative value such as -100 is never copied. A negative target is not zero, so it is
            // kept as well.
            if (source.CreditLimit > 0 && target.CreditLimit == 0)
            {
                target.CreditLimit = source.CreditLimit;
            }

            // Here null is the only empty marker. Any non-null source value is copied onto a null
            // target, and a target that already holds any value keeps it.
            if (source.AllowLateCharge != null && target.AllowLateCharge == null)
            {
                target.AllowLateCharge = source.AllowLateCharge;
            }

            if (!source.TaxStatus.IsNullOrWhitespace() && target.TaxStatus.IsNullOrWhitespace())
            {
                target.TaxStatus = source.TaxStatus;
            }

            if (!source.DiscountLevel.IsNullOrWhitespace() && target.DiscountLevel.IsNullOrWhitespace())
            {
                target.DiscountLevel = source.DiscountLevel;
            }

            if (!source.RemainOnFile.IsNullOrWhitespace() && target.RemainOnFile.IsNullOrWhitespace())
            {
                target.RemainOnFile = source.RemainOnFile;
            }

            if (!source.ShipVia.IsNullOrWhitespace() && target.ShipVia.IsNullOrWhitespace())
            {
                target.ShipVia = source.ShipVia;
            }

            if (!source.Terms.IsNullOrWhitespace() && target.Terms.IsNullOrWhitespace())
            {
                target.Terms = source.Terms;
            }

            if (!source.SalespersonId.IsNullOrWhitespace() && target.SalespersonId.IsNullOrWhitespace())
            {
                target.SalespersonId = source.SalespersonId;
            }

            if (!source.Advertiser.IsNullOrWhitespace() && target.Advertiser.IsNullOrWhitespace())
            {
                target.Advertiser = source.Advertiser;
            }

            if (!source.ShipToNameId.IsNullOrWhitespace() && target.ShipToNameId.IsNullOrWhitespace())
            {
                target.ShipToNameId = source.ShipToNameId;
            }

            if (!source.CustomerTypeId.IsNullOrWhitespace() && target.CustomerTypeId.IsNullOrWhitespace())
            {
                target.CustomerTypeId = source.CustomerTypeId;
            }

            if (!source.Message1.IsNullOrWhitespace() && target.Message1.IsNullOrWhitespace())
            {
                target.Message1 = source.Message1;
            }

            if (!source.Message2.IsNullOrWhitespace() && target.Message2.IsNullOrWhitespace())
            {
                target.Message2 = source.Message2;
            }

            if (!source.Message3.IsNullOrWhitespace() && target.Message3.IsNullOrWhitespace())
            {
                target.Message3 = source.Message3;
            }

            if (!source.Alert.IsNullOrWhitespace() && target.Alert.IsNullOrWhitespace())
            {
                target.Alert = source.Alert;
            }

            if (!source.ContactPerson.IsNullOrWhitespace() && target.ContactPerson.IsNullOrWhitespace())
            {
                target.ContactPerson = source.ContactPerson;
            }
            if (!source.Attention.IsNullOrWhitespace() && target.Attention.IsNullOrWhitespace())
            {
                target.Attention = source.Attention;
            }
            if (!source.Billing.IsNullOrWhitespace() && target.Billing.IsNullOrWhitespace())
            {
                target.Billing = source.Billing;
            }
            if (!source.Commission.IsNullOrWhitespace() && target.Commission.IsNullOrWhitespace())
            {
                target.Commission = source.Commission;
            }
            if (!source.Commission.IsNullOrWhitespace() && target.Commission.IsNullOrWhitespace())
            {
                target.Commission = source.Commission;
            }
            if (!source.Zone.IsNullOrWhitespace() && target.Zone.IsNullOrWhitespace())
            {
                target.Zone = source.Zone;
            }
            if (!source.Fax.IsNullOrWhitespace() && target.Fax.IsNullOrWhitespace())
            {
                target.Fax = source.Fax;
            }
            // Same null rule as AllowLateCharge: only a null target is filled, whatever the source
            // holds.
            if (source.ShipResidentialCommercial != null && target.ShipResidentialCommercial == null)
            {
                target.ShipResidentialCommercial = source.ShipResidentialCommercial;
            }
            // Identifier fields such as OldId, NewCustomerId and DriversLicenseId follow the same
            // fill-only rule. A target that already carries one keeps it, even when the source
            // holds a different value.
            if (!source.OldId.IsNullOrWhitespace() && target.OldId.IsNullOrWhitespace())
            {
                target.OldId = source.OldId;
            }
            if (!source.ChurchGroup.IsNullOrWhitespace() && target.ChurchGroup.IsNullOrWhitespace())
            {
                target.ChurchGroup = source.ChurchGroup;
            }
            if (!source.ScanWords.IsNullOrWhitespace() && target.ScanWords.IsNullOrWhitespace())
            {
                target.ScanWords = source.ScanWords;
            }
            if (!source.DriversLicenseId.IsNullOrWhitespace() && target.DriversLicenseId.IsNullOrWhitespace())
            {
                target.DriversLicenseId = source.DriversLicenseId;
            }
            if (!source.NewCustomerId.IsNullOrWhitespace() && target.NewCustomerId.IsNullOrWhitespace())
            {
                target.NewCustomerId = source.NewCustomerId;
            }
            if (!source.Billing.IsNullOrWhitespace() && target.Billing.IsNullOrWhitespace())
            {
                target.Billing = source.Billing;
            }
            if (!source.Billing.IsNullOrWhitespace() && target.Billing.IsNullOrWhitespace())
            {
                target.Billing = source.Billing;
            }
            if (!source.SecondaryAddress.IsNullOrWhitespace() && target.SecondaryAddress.IsNullOrWhitespace())
            {
                target.SecondaryAddress = source.SecondaryAddress;
            }
            if (!source.ShipAddress2.IsNullOrWhitespace() && target.ShipAddress2.IsNullOrWhitespace())
            {
                target.ShipAddress2 = source.ShipAddress2;
            }
            if (!source.ShipAddress3.IsNullOrWhitespace() && target.ShipAddress3.IsNullOrWhitespace())
            {
                target.ShipAddress3 = source.ShipAddress3;
            }
            if (!source.ShipAddress4.IsNullOrWhitespace() && target.ShipAddress4.IsNullOrWhitespace())
            {
                target.ShipAddress4 = source.ShipAddress4;
            }
            if (!source.Prefix.IsNullOrWhitespace() && target.Prefix.IsNullOrWhitespace())
            {
                target.Prefix = source.Prefix;
            }
            // Field51 through Field56 are tested as text with the same whitespace rule as the
            // fields above.
            if (!source.Field51.IsNullOrWhitespace() && target.Field51.IsNullOrWhitespace())
            {
                target.Field51 = source.Field51;
            }
            if (!source.Field52.IsNullOrWhitespace() && target.Field52.IsNullOrWhitespace())
            {
                target.Field52 = source.Field52;
            }
            if (!source.Field53.IsNullOrWhitespace() && target.Field53.IsNullOrWhitespace())
            {
                target.Field53 = source.Field53;
            }
            if (!source.Field54.IsNullOrWhitespace() && target.Field54.IsNullOrWhitespace())
            {
                target.Field54 = source.Field54;
            }
            if (!source.Field55.IsNullOrWhitespace() && target.Field55.IsNullOrWhitespace())
            {
                target.Field55 = source.Field55;
            }
            if (!source.Field56.IsNullOrWhitespace() && target.Field56.IsNullOrWhitespace())
            {
                target.Field56 = source.Field56;
            }
            if (!source.RecurringCharges1.IsNullOrWhitespace() && target.RecurringCharges1.IsNullOrWhitespace())
            {
                target.RecurringCharges1 = source.RecurringCharges1;
            }
            // Any Customer property without a block in this method, such as Id, Name or HomePhone,
            // is never copied by Map.
            if (!source.AutoAddItemsToInvoice.IsNullOrWhitespace() && target.AutoAddItemsToInvoice.IsNullOrWhitespace())
            {
                target.AutoAddItemsToInvoice = source.AutoAddItemsToInvoice;
            }
        }
    }
}
