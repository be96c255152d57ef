/*
 * Maps a Name input onto a Name entity with overwrite semantics: every mapped property is
 * assigned, with null strings stored as empty strings and nullable dates and the residential flag
 * copied as they are. The one-argument Map builds a new Name and delegates to the in-place
 * overload, so both paths apply the same rules. Only the input-to-entity direction is supported;
 * the reverse overloads throw NotSupportedException. A nested zip code is converted by the
 * injected ZipCodeInputMapper.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.Mappers;
using SolidMapper;

namespace CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.Mappers
{
    public class NameInputMapper : IMapper<Inputs.NameInputBase, Name>
    {
        /// <summary>
        /// Turns the nested ZipCodeInput into a ZipCode entity for the navigation property.
        /// </summary>
        private readonly ZipCodeInputMapper zipCodeMapper;
        public NameInputMapper(ZipCodeInputMapper zipCodeMapper)
        {
            this.zipCodeMapper = zipCodeMapper;
        }
        /// <summary>
        /// Properties not present on the input, such as Id, keep the defaults of a new Name.
        /// </summary>
        public Name Map(Inputs.NameInputBase source)
        {
            var target = new Name();
            Map(source, target);
            return target;
        }

        /// <summary>
        /// Entity-to-input mapping is not offered; both reverse overloads throw.
        /// </summary>
        public Inputs.NameInputBase Map(Name source)
        {
            throw new System.NotSupportedException();
        }

        public void Map(Name source, Inputs.NameInputBase target)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Applied to an existing entity, this replaces every listed value: an input with Email
        /// null stores Email as an empty string, erasing the previous one.
        /// </summary>
        public void Map(Inputs.NameInputBase source, Name target)
        {
            // Reads NameInputBase.FullName; a NameUpdatePartialInput passed here as the base type
            // supplies the base property, which defaults to empty, not its hiding nullable
            // FullName.
            target.FullName = source.FullName;
            target.Attention = source.Attention ?? string.Empty;
            target.StreetAddress = source.StreetAddress ?? string.Empty;
            // With no zip input the id becomes empty, and the ZipCode navigation is assigned only
            // when an input zip is present.
            target.ZipCodeId = source.ZipCode?.Id ?? string.Empty;
            if (source.ZipCode != null)
                target.ZipCode = zipCodeMapper.Map(source.ZipCode);
            target.ZipExt = source.ZipExt ?? string.Empty;
            target.Email = source.Email ?? string.Empty;
            target.Phone = source.Phone ?? string.Empty;
            target.PrintCode = source.PrintCode ?? string.Empty;
            target.Title = source.Title ?? string.Empty;
            target.GreetingName = source.GreetingName ?? string.Empty;
            target.Comment = source.Comment ?? string.Empty;
            target.MultiCodeY = source.MultiCodeY ?? string.Empty;
            target.MultiCodeZ = source.MultiCodeZ ?? string.Empty;
            target.BillTo0CustomerId = source.BillTo0CustomerId ?? string.Empty;
            target.BillTo1CustomerId = source.BillTo1CustomerId ?? string.Empty;
            // Nullable dates are copied directly, so a null input clears a stored date instead of
            // becoming an empty value.
            target.BirthDate = source.BirthDate;
            target.DeathDate = source.DeathDate;
            target.FatherNameId = source.FatherNameId ?? string.Empty;
            target.MotherNameId = source.MotherNameId ?? string.Empty;
            target.Sex = source.Sex ?? string.Empty;
            target.Fax = source.Fax ?? string.Empty;
            target.OldId = source.OldId ?? string.Empty;
            target.Spare0 = source.Spare0 ?? string.Empty;
            target.Spare1 = source.Spare1 ?? string.Empty;
            target.Spare2 = source.Spare2 ?? string.Empty;
            target.Spare3 = source.Spare3 ?? string.Empty;
            target.Spare4 = source.Spare4 ?? string.Empty;
            target.Spare5 = source.Spare5 ?? string.Empty;
            target.Spare6 = source.Spare6 ?? string.Empty;
            target.Spare7 = source.Spare7 ?? string.Empty;
            target.Spare8 = source.Spare8 ?? string.Empty;
            target.Spare9 = source.Spare9 ?? string.Empty;
            target.ContactPerson = source.ContactPerson ?? string.Empty;
            target.FedId = source.FedId ?? string.Empty;
            target.SubscriptionCode = source.SubscriptionCode ?? string.Empty;
            target.BillCode = source.BillCode ?? string.Empty;
            target.MessageImprintNumber = source.MessageImprintNumber ?? string.Empty;
            // The nullable enum is copied as is, null included.
            target.ShipResidentialCommercial = source.ShipResidentialCommercial;
            target.SecondaryAddress = source.SecondaryAddress ?? string.Empty;
            target.TaxStatus = source.TaxStatus ?? string.Empty;
            target.TaxNumber = source.TaxNumber ?? string.Empty;
            target.SalesTaxExpire = source.SalesTaxExpire;
        }
    }
}
