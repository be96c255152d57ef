using System.Threading.Tasks;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Models;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.ZipCodes.Services
{
    public interface IZipCodesService
    {
        Task<ZipCodeResult> GetById(string id);

        /// <summary>
        /// Tracks a new zip code; it is written by Save.
        /// </summary>
        Task<ZipCodeResult> New(ZipCode zipCode);

        Task<ZipCodeValidationResult> Validate(ZipCodeResult zipCodeResult);

        Task<bool> Save(ZipCodeValidationResult validationResult);
    }
}
