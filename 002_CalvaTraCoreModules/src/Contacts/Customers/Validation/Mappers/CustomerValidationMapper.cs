/*
 * Converts a Customer entity into the CustomerValidate object that the customer validators
 * inspect. The conversion is a flat property copy done in one object initializer. The only nested
 * conversion is the zip code, which is handed to the injected zip code mapper.
 */
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Validation.Mappers;
using CalvaTra.DataModels.Contacts;
using SolidMapper;

namespace CalvaTra.Core.Modules.Contacts.Customers.Validation.Mappers
{
    /// <summary>
    /// Builds the validation view of a customer: every field is copied as it is, the zip code is
    /// converted by the zip code mapper.
    /// </summary>
    public class CustomerValidationMapper : IMapper<CustomerValidate, Customer>
    {
        private readonly ZipCodeValidateMapper zipCodeMapper;

        public CustomerValidationMapper(ZipCodeValidateMapper zipCodeMapper)
        {
            this.zipCodeMapper = zipCodeMapper;
        }

        /// <summary>
        /// Builds a new CustomerValidate on each call by reading the entity's properties.
        /// Navigation members such as Locations and the ShipToName entity are not copied. Only
        /// ShipToNameId and CustomerTypeId travel, so validators judge those links by their ids
        /// alone.
        /// </summary>
        public CustomerValidate Map(Customer source)
        {
            // ZipCode is mapped only when the navigation is loaded or attached. When it is null,
            // the view's ZipCode is null even if ZipCodeId is set, so a rule that needs zip code
            // details must cope with a bare id. A Customer field that validators should check has
            // to be added here, or it reaches them unset.
            return new CustomerValidate
            {
                Id = source.Id,
                Name = source.Name,
                Attention = source.Attention,
                StreetAddress = source.StreetAddress,
                ZipCodeId = source.ZipCodeId,
                ZipCode = source.ZipCode == null ? null : zipCodeMapper.Map(source.ZipCode),
                ZipExt = source.ZipExt,
                Email = source.Email,
                OfficePhone = source.OfficePhone,
                HomePhone = source.HomePhone,
                PrintCode = source.PrintCode,
                CreditLimit = source.CreditLimit,
                AllowLateCharge = source.AllowLateCharge,
                TaxStatus = source.TaxStatus,
                DiscountLevel = source.DiscountLevel,
                RemainOnFile = source.RemainOnFile,
                ShipVia = source.ShipVia,
                Terms = source.Terms,
                SalespersonId = source.SalespersonId,
                Advertiser = source.Advertiser,
                ShipToNameId = source.ShipToNameId,
                CustomerTypeId = source.CustomerTypeId,
                Message1 = source.Message1,
                Message2 = source.Message2,
                Message3 = source.Message3,
                Alert = source.Alert,
                ContactPerson = source.ContactPerson,
                ContactType = source.ContactType,
                Billing = source.Billing,
                Commission = source.Commission,
                Zone = source.Zone,
                Fax = source.Fax,
                ShipResidentialCommercial = source.ShipResidentialCommercial,
                OldId = source.OldId,
                ChurchGroup = source.ChurchGroup,
                ScanWords = source.ScanWords,
                DriversLicenseId = source.DriversLicenseId,
                NewCustomerId = source.NewCustomerId,
                SecondaryAddress = source.SecondaryAddress,
                ShipAddress2 = source.ShipAddress2,
                ShipAddress3 = source.ShipAddress3,
                ShipAddress4 = source.ShipAddress4,
                Prefix = source.Prefix,
                Field51 = source.Field51,
                Field52 = source.Field52,
                Field53 = source.Field53,
                Field54 = source.Field54,
                Field55 = source.Field55,
                Field56 = source.Field56,
                RecurringCharges1 = source.RecurringCharges1,
                AutoAddItemsToInvoice = source.AutoAddItemsToInvoice
            };
        }
    }
}
