/*
 * Converts a stored vendor entity into the VendorValidate model that the vendor validators
 * inspect. Map(Data.Vendor) copies each field by name into a new object. The nested zip code goes
 * through the injected ZipCodeValidateMapper, so it arrives in its own validation shape rather
 * than as the data entity.
 */
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Validation.Mappers;
using SolidMapper;
using API = CalvaTra.API.Validation.Models;
using Data = CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Validation.Mappers;

public class VendorValidationMapper : IMapper<VendorValidate, Data.Vendor>
{
    /// <summary>
    /// Supplies the zip code conversion; Map calls it only when the vendor's ZipCode is non-null.
    /// </summary>
    private readonly ZipCodeValidateMapper zipCodeMapper;

    public VendorValidationMapper(ZipCodeValidateMapper zipCodeMapper)
    {
        this.zipCodeMapper = zipCodeMapper;
    }

    /// <summary>
    /// Builds a fresh VendorValidate on every call and only reads the source vendor, never changing
    /// it.
    /// </summary>
    public VendorValidate Map(Data.Vendor source)
    {
        // A null ZipCode stays null instead of reaching the zip mapper, while ZipCodeId is copied
        // either way. ListForPayment takes its value from the source's ListForPrepayment, the one
        // pair here whose names differ. Any property added to VendorValidate keeps its default
        // value unless a line is added to this initializer.
        return new VendorValidate()
        {
            Id = source.Id,
            Name = source.Name,
            Attention = source.Attention,
            StreetAddress = source.StreetAddress,
            ZipCodeId = source.ZipCodeId,
            ZipCode = source.ZipCode == null  ? null : zipCodeMapper.Map(source.ZipCode),
            ZipExt = source.ZipExt,
            Email = source.Email,
            Phone = source.Phone,
            PrintCode = source.PrintCode,
            CreditLimit = source.CreditLimit,
            GlAccounts = source.GlAccounts,
            FedId = source.FedId,
            FicaId = source.FicaId,
            Salesperson = source.Salesperson,
            SalespersonPhone = source.SalespersonPhone,
            PurchaserAccount = source.PurchaserAccount,
            OrigNetDays = source.OrigNetDays,
            DiscountDays = source.DiscountDays,
            DiscountPercent = source.DiscountPercent,
            PoSpecialInstructions1 = source.PoSpecialInstructions1,
            PoSpecialInstructions2 = source.PoSpecialInstructions2,
            PoAddresses = source.PoAddresses,
            AutoPay = source.AutoPay,
            Subcontract = source.Subcontract,
            Terms = source.Terms,
            Taxable = source.Taxable,
            NewNetDays = source.NewNetDays,
            Spare1 = source.Spare1,
            DeletePo = source.DeletePo,
            Incorporated = source.Incorporated,
            Fax = source.Fax,
            PricePo = source.PricePo,
            SalespersonFax = source.SalespersonFax,
            Remark = source.Remark,
            RemitToNameId = source.RemitToNameId,
            Fob = source.Fob,
            ShipResidentialCommercial = source.ShipResidentialCommercial,
            OldId = source.OldId,
            OrderFromVendorId = source.OrderFromVendorId,
            ListForPayment = source.ListForPrepayment,
            Spare2 = source.Spare2,
            Spare3 = source.Spare3,
            Spare4 = source.Spare4,
            Spare5 = source.Spare5,
            Spare6 = source.Spare6,
            Spare7 = source.Spare7,
            SecondaryAddress = source.SecondaryAddress,
            Spare9 = source.Spare9,
            Spare10 = source.Spare10,
            Spare11 = source.Spare11,
            Salutation = source.Salutation,
            Last = source.Last,
            First = source.First,
            Middle = source.Middle,
            Township = source.Township,
            County = source.County,
            Spare12 = source.Spare12,
            Spare13 = source.Spare13,
            Spare14 = source.Spare14
        };
    }

    public Data.Vendor Map(VendorValidate source)
    {
        throw new NotImplementedException();
    }

    public void Map(Data.Vendor source, VendorValidate target)
    {
        throw new NotImplementedException();
    }

    public void Map(VendorValidate source, Data.Vendor target)
    {
        throw new NotImplementedException();
    }
}
