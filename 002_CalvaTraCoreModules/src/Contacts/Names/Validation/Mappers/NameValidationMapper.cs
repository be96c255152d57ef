/*
 * Turns a Name into a new NameValidate for the validators, copying every scalar property unchanged
 * and converting the loaded ZipCode through the injected ZipCodeValidateMapper. Locations is not
 * carried over, matching the grouping that the name validation service leaves out of its fields.
 */
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Validation.Mappers;
using CalvaTra.DataModels.Contacts;
using SolidMapper;

namespace CalvaTra.Core.Modules.Contacts.Names.Validation.Mappers
{
    /// <summary>
    /// Builds the validation view of a name: every field is copied as it is, the zip code is
    /// converted by the zip code mapper.
    /// </summary>
    public class NameValidationMapper : IMapper<NameValidate, Name>
    {
        /// <summary>
        /// Injected converter, used only for the ZipCode navigation; the other properties need no
        /// conversion.
        /// </summary>
        private readonly ZipCodeValidateMapper zipCodeMapper;

        public NameValidationMapper(ZipCodeValidateMapper zipCodeMapper)
        {
            this.zipCodeMapper = zipCodeMapper;
        }

        /// <summary>
        /// Builds a fresh object on each call, so a NameValidate mapped earlier does not see later
        /// changes to the name. The source must not be null.
        /// </summary>
        public NameValidate Map(Name source)
        {
            // A missing ZipCode stays null instead of reaching the zip code mapper, while
            // ZipCodeId is still copied, so a validator can see an id with no ZipCode object.
            // Dates such as BirthDate, DeathDate and SalesTaxExpire are copied as they are.
            return new NameValidate
            {
                Id = source.Id,
                FullName = source.FullName,
                Attention = source.Attention,
                StreetAddress = source.StreetAddress,
                ZipCodeId = source.ZipCodeId,
                ZipCode = source.ZipCode == null ? null : zipCodeMapper.Map(source.ZipCode),
                ZipExt = source.ZipExt,
                Email = source.Email,
                Phone = source.Phone,
                PrintCode = source.PrintCode,
                Title = source.Title,
                GreetingName = source.GreetingName,
                Comment = source.Comment,
                MultiCodeY = source.MultiCodeY,
                MultiCodeZ = source.MultiCodeZ,
                BillTo0CustomerId = source.BillTo0CustomerId,
                BillTo1CustomerId = source.BillTo1CustomerId,
                BirthDate = source.BirthDate,
                DeathDate = source.DeathDate,
                FatherNameId = source.FatherNameId,
                MotherNameId = source.MotherNameId,
                Sex = source.Sex,
                Fax = source.Fax,
                OldId = source.OldId,
                Spare0 = source.Spare0,
                Spare1 = source.Spare1,
                Spare2 = source.Spare2,
                Spare3 = source.Spare3,
                Spare4 = source.Spare4,
                Spare5 = source.Spare5,
                Spare6 = source.Spare6,
                Spare7 = source.Spare7,
                Spare8 = source.Spare8,
                Spare9 = source.Spare9,
                ContactPerson = source.ContactPerson,
                FedId = source.FedId,
                SubscriptionCode = source.SubscriptionCode,
                BillCode = source.BillCode,
                MessageImprintNumber = source.MessageImprintNumber,
                ShipResidentialCommercial = source.ShipResidentialCommercial,
                SecondaryAddress = source.SecondaryAddress,
                TaxStatus = source.TaxStatus,
                TaxNumber = source.TaxNumber,
                SalesTaxExpire = source.SalesTaxExpire
            };
        }
    }
}
