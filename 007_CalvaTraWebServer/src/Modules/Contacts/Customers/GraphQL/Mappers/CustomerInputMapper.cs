using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.Mappers;
using SolidMapper;

namespace CalvaTra.WebServer.Modules.Contacts.Customers.GraphQL.Mappers
{
    /// <summary>
    /// Maps a full customer input onto a Customer entity. Only the input-to-entity direction is
    /// supported.
    /// </summary>
    public class CustomerInputMapper : IMapper<Inputs.CustomerInputBase, Customer>
    {
        private readonly ZipCodeInputMapper zipCodeMapper;

        public CustomerInputMapper(ZipCodeInputMapper zipCodeMapper)
        {
            this.zipCodeMapper = zipCodeMapper;
        }

        /// <summary>
        /// Builds a new Customer carrying the input's zip code, which the customers service links
        /// to the stored zip code or creates with the customer.
        /// </summary>
        public Customer Map(Inputs.CustomerInputBase source)
        {
            var target = new Customer();
            Map(source, target);
            if (source.ZipCode != null)
                target.ZipCode = zipCodeMapper.Map(source.ZipCode);
            return target;
        }

        /// <summary>
        /// Full overwrite: any optional string left null in the input becomes an empty string. A
        /// customer already stored is linked to another zip code by its id alone.
        /// </summary>
        public void Map(Inputs.CustomerInputBase source, Customer target)
        {
            target.Name = source.Name;
            target.Attention = source.Attention ?? string.Empty;
            target.StreetAddress = source.StreetAddress ?? string.Empty;
            var zipCodeId = source.ZipCode?.Id ?? string.Empty;
            if (target.ZipCodeId != zipCodeId)
            {
                target.ZipCodeId = zipCodeId;
                target.ZipCode = null;
            }
            target.ZipExt = source.ZipExt ?? string.Empty;
            target.Email = source.Email ?? string.Empty;
            target.OfficePhone = source.OfficePhone ?? string.Empty;
            target.HomePhone = source.HomePhone ?? string.Empty;
            target.PrintCode = source.PrintCode ?? string.Empty;
            target.CreditLimit = source.CreditLimit ?? 0;
            target.AllowLateCharge = source.AllowLateCharge;
            target.TaxStatus = source.TaxStatus ?? string.Empty;
            target.DiscountLevel = source.DiscountLevel ?? string.Empty;
            target.RemainOnFile = source.RemainOnFile ?? string.Empty;
            target.ShipVia = source.ShipVia ?? string.Empty;
            target.Terms = source.Terms ?? string.Empty;
            target.SalespersonId = source.SalespersonId ?? string.Empty;
            target.Advertiser = source.Advertiser ?? string.Empty;
            target.ShipToNameId = source.ShipToNameId ?? string.Empty;
            // A customer type id refers to a stored customer type, so none is kept as null.
            target.CustomerTypeId = source.CustomerTypeId;
            target.Message1 = source.Message1 ?? string.Empty;
            target.Message2 = source.Message2 ?? string.Empty;
            target.Message3 = source.Message3 ?? string.Empty;
            target.Alert = source.Alert ?? string.Empty;
            target.ContactPerson = source.ContactPerson ?? string.Empty;
            target.ContactType = source.ContactType ?? string.Empty;
            target.Billing = source.Billing ?? string.Empty;
            target.Commission = source.Commission ?? string.Empty;
            target.Zone = source.Zone ?? string.Empty;
            target.Fax = source.Fax ?? string.Empty;
            target.ShipResidentialCommercial = source.ShipResidentialCommercial;
            target.OldId = source.OldId ?? string.Empty;
            target.ChurchGroup = source.ChurchGroup ?? string.Empty;
            target.ScanWords = source.ScanWords ?? string.Empty;
            target.DriversLicenseId = source.DriversLicenseId ?? string.Empty;
            target.NewCustomerId = source.NewCustomerId ?? string.Empty;
            target.SecondaryAddress = source.SecondaryAddress ?? string.Empty;
            target.ShipAddress2 = source.ShipAddress2 ?? string.Empty;
            target.ShipAddress3 = source.ShipAddress3 ?? string.Empty;
            target.ShipAddress4 = source.ShipAddress4 ?? string.Empty;
            target.Prefix = source.Prefix ?? string.Empty;
            target.Field51 = source.Field51 ?? string.Empty;
            target.Field52 = source.Field52 ?? string.Empty;
            target.Field53 = source.Field53 ?? string.Empty;
            target.Field54 = source.Field54 ?? string.Empty;
            target.Field55 = source.Field55 ?? string.Empty;
            target.Field56 = source.Field56 ?? string.Empty;
            target.RecurringCharges1 = source.RecurringCharges1 ?? string.Empty;
            target.AutoAddItemsToInvoice = source.AutoAddItemsToInvoice ?? string.Empty;
        }
    }
}
