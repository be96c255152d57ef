using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Models;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Repositories;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.ZipCodes.Services
{
    /// <summary>
    /// Looks up zip codes and creates the new zip codes that come with a contact.
    /// </summary>
    public class ZipCodesService : IZipCodesService
    {
        private readonly IZipCodesRepository zipCodesRepository;

        public ZipCodesService(IZipCodesRepository zipCodesRepository)
        {
            this.zipCodesRepository = zipCodesRepository;
        }

        /// <summary>
        /// Returns null when no zip code has the id.
        /// </summary>
        public async Task<ZipCodeResult> GetById(string id)
        {
            var zipCode = await zipCodesRepository.GetById(id);

            if (zipCode is null)
            {
                return null;
            }

            return new ZipCodeResult
            {
                State = EntityState.Existing,
                Data = zipCode
            };
        }

        public async Task<ZipCodeResult> New(ZipCode zipCode)
        {
            await zipCodesRepository.Add(zipCode);

            return new ZipCodeResult
            {
                State = EntityState.New,
                Data = zipCode
            };
        }

        /// <summary>
        /// Zip codes have no validators, so the result holds no notices.
        /// </summary>
        public Task<ZipCodeValidationResult> Validate(ZipCodeResult zipCodeResult)
        {
            var validation = new ValidationResultList();

            return Task.FromResult(new ZipCodeValidationResult
            {
                Data = validation.IsValid ? zipCodeResult.Data : null,
                Result = zipCodeResult,
                Validation = validation
            });
        }

        /// <summary>
        /// Nothing is written unless validation passed.
        /// </summary>
        public async Task<bool> Save(ZipCodeValidationResult validationResult)
        {
            if (validationResult.Data is null || !validationResult.IsValid)
            {
                return false;
            }

            return await zipCodesRepository.Save(validationResult.Data);
        }
    }
}
