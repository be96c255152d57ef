/*
 * Copies a ZipCodeInput onto a ZipCode entity, either a new one or an existing one. Each optional
 * text field that is null becomes an empty string, so the entity never receives null for these
 * fields.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.Inputs;
using SolidMapper;

namespace CalvaTra.WebServer.Modules.Contacts.ZipCodes.GraphQL.Mappers
{
    public class ZipCodeInputMapper : IMapper<ZipCodeInput, ZipCode>
    {
        public ZipCode Map(ZipCodeInput source)
        {
            var target = new ZipCode();
            // Reuses the two-argument overload so that creating and updating follow the same
            // rules.
            Map(source, target);
            return target;
        }

        /// <summary>
        /// Overwrites every mapped field, so a field left out of the input clears an existing value
        /// to empty instead of keeping it.
        /// </summary>
        public void Map(ZipCodeInput source, ZipCode target)
        {
            target.Id = source.Id;
            target.City = source.City ?? string.Empty;
            target.State = source.State ?? string.Empty;
            target.Country = source.Country ?? string.Empty;
            target.GeographicalArea = source.GeographicalArea ?? string.Empty;
            target.GroupEnd = source.GroupEnd ?? string.Empty;
            target.County = source.County ?? string.Empty;
            target.Spare7 = source.Spare7 ?? string.Empty;
            target.TaxStatus = source.TaxStatus ?? string.Empty;
        }
    }
}
