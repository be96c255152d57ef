using CalvaTra.API.Validation.Models;
using CalvaTra.DataModels.Contacts;
using SolidMapper;

namespace CalvaTra.Core.Modules.Contacts.ZipCodes.Validation.Mappers
{
    /// <summary>
    /// Builds the validation view of a zip code, copying every field as it is.
    /// </summary>
    public class ZipCodeValidateMapper : IMapper<ZipCodeValidate, ZipCode>
    {
        public ZipCodeValidate Map(ZipCode source)
        {
            return new ZipCodeValidate
            {
                Id = source.Id,
                City = source.City,
                State = source.State,
                Country = source.Country,
                GeographicalArea = source.GeographicalArea,
                GroupEnd = source.GroupEnd,
                County = source.County,
                Spare7 = source.Spare7,
                TaxStatus = source.TaxStatus
            };
        }
    }
}
