/*
 * Maps a partial Name input onto a Name entity with patch semantics: each property is written only
 * when the input supplies it, meaning a non-null string or a nullable value with HasValue. Null
 * therefore always means leave unchanged, and no member can be cleared to null through this
 * mapper; an empty string, by contrast, is a real value and overwrites the stored one. The
 * in-place overload is meant for an already loaded entity, since only that keeps the untouched
 * fields. The one-argument Map applies the same rules to a new Name, so unsupplied members stay at
 * their defaults. A nested zip code is converted by the injected ZipCodeInputMapper, and the
 * reverse directions throw NotSupportedException.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.Mappers;
using SolidMapper;

namespace CalvaTra.WebServer.Modules.Contacts.Names.GraphQL.Mappers
{
    public class NamePartialInputMapper : IMapper<Inputs.NameUpdatePartialInput, Name>
    {
        /// <summary>
        /// Builds the ZipCode navigation from the nested zip input when the zip id changes.
        /// </summary>
        private readonly ZipCodeInputMapper zipCodeMapper;
        public NamePartialInputMapper(ZipCodeInputMapper zipCodeMapper)
        {
            this.zipCodeMapper = zipCodeMapper;
        }
        /// <summary>
        /// On a fresh Name only supplied fields are set; every other field keeps the entity's
        /// default value.
        /// </summary>
        public Name Map(Inputs.NameUpdatePartialInput source)
        {
            var target = new Name();
            Map(source, target);
            return target;
        }

        /// <summary>
        /// Entity-to-input mapping is not offered; both reverse overloads throw.
        /// </summary>
        public Inputs.NameUpdatePartialInput Map(Name source)
        {
            throw new System.NotSupportedException();
        }

        public void Map(Name source, Inputs.NameUpdatePartialInput target)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Mutates target in place; the caller passes the stored entity so that omitted fields keep
        /// their current values.
        /// </summary>
        public void Map(Inputs.NameUpdatePartialInput source, Name target)
        {
            // source.FullName here is the hiding nullable property of NameUpdatePartialInput, so
            // an omitted name stays null and is skipped.
            if (source.FullName != null)
                target.FullName = source.FullName;

            if (source.Attention != null)
                target.Attention = source.Attention;

            if (source.StreetAddress != null)
                target.StreetAddress = source.StreetAddress;

            // The zip is replaced only when its Id differs: with target ZipCodeId A and input Id A
            // neither field is touched even if other zip data differs, while input Id B replaces
            // both id and navigation; a null zip input leaves both as they are.
            if (source.ZipCode != null && target.ZipCodeId != source.ZipCode.Id)
            {
                target.ZipCodeId = source.ZipCode.Id;
                target.ZipCode = zipCodeMapper.Map(source.ZipCode);
            }

            if (source.ZipExt != null)
                target.ZipExt = source.ZipExt;

            if (source.Email != null)
                target.Email = source.Email;

            if (source.Phone != null)
                target.Phone = source.Phone;

            if (source.PrintCode != null)
                target.PrintCode = source.PrintCode;

            if (source.Title != null)
                target.Title = source.Title;

            if (source.GreetingName != null)
                target.GreetingName = source.GreetingName;

            if (source.Comment != null)
                target.Comment = source.Comment;

            if (source.MultiCodeY != null)
                target.MultiCodeY = source.MultiCodeY;

            if (source.MultiCodeZ != null)
                target.MultiCodeZ = source.MultiCodeZ;

            if (source.BillTo0CustomerId != null)
                target.BillTo0CustomerId = source.BillTo0CustomerId;

            if (source.BillTo1CustomerId != null)
                target.BillTo1CustomerId = source.BillTo1CustomerId;

            // The HasValue test lets a date be set or changed, but a stored date cannot be cleared
            // through this input.
            if (source.BirthDate.HasValue)
                target.BirthDate = source.BirthDate;

            if (source.DeathDate.HasValue)
                target.DeathDate = source.DeathDate;

            if (source.FatherNameId != null)
                target.FatherNameId = source.FatherNameId;

            if (source.MotherNameId != null)
                target.MotherNameId = source.MotherNameId;

            if (source.Sex != null)
                target.Sex = source.Sex;

            if (source.Fax != null)
                target.Fax = source.Fax;

            if (source.OldId != null)
                target.OldId = source.OldId;

            if (source.Spare0 != null)
                target.Spare0 = source.Spare0;

            if (source.Spare1 != null)
                target.Spare1 = source.Spare1;

            if (source.Spare2 != null)
                target.Spare2 = source.Spare2;

            if (source.Spare3 != null)
                target.Spare3 = source.Spare3;

            if (source.Spare4 != null)
                target.Spare4 = source.Spare4;

            if (source.Spare5 != null)
                target.Spare5 = source.Spare5;

            if (source.Spare6 != null)
                target.Spare6 = source.Spare6;

            if (source.Spare7 != null)
                target.Spare7 = source.Spare7;

            if (source.Spare8 != null)
                target.Spare8 = source.Spare8;

            if (source.Spare9 != null)
                target.Spare9 = source.Spare9;

            if (source.ContactPerson != null)
                target.ContactPerson = source.ContactPerson;

            if (source.FedId != null)
                target.FedId = source.FedId;

            if (source.SubscriptionCode != null)
                target.SubscriptionCode = source.SubscriptionCode;

            if (source.BillCode != null)
                target.BillCode = source.BillCode;

            if (source.MessageImprintNumber != null)
                target.MessageImprintNumber = source.MessageImprintNumber;

            // Value unwraps the nullable enum, which is only read once HasValue has confirmed a
            // value was supplied.
            if (source.ShipResidentialCommercial.HasValue)
                target.ShipResidentialCommercial = source.ShipResidentialCommercial.Value;

            if (source.SecondaryAddress != null)
                target.SecondaryAddress = source.SecondaryAddress;

            if (source.TaxStatus != null)
                target.TaxStatus = source.TaxStatus;

            if (source.TaxNumber != null)
                target.TaxNumber = source.TaxNumber;

            // As with the other dates, an omitted expiry keeps the stored one.
            if (source.SalesTaxExpire.HasValue)
                target.SalesTaxExpire = source.SalesTaxExpire;

        }
    }
}
