using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Repositories;
using CalvaTra.Core.Modules.Inventory.Items.Services;
using CalvaTra.DataModels.Items;

namespace CalvaTra.Core.Modules.Contacts.Validators
{
    /// <summary>
    /// A contact's tax status names the sales tax item its sales are taxed with; a blank one takes
    /// the status of the contact's zip code.
    /// </summary>
    public abstract class SalesTaxStatusHasValidValueBase<TData, TContext> : IValidator<TData, TContext>
        where TContext : IValidationContext
    {
        private readonly IZipCodesRepository zipCodesRepository;
        private readonly IItemsService itemsService;

        protected SalesTaxStatusHasValidValueBase(IZipCodesRepository zipCodesRepository, IItemsService itemsService)
        {
            this.zipCodesRepository = zipCodesRepository;
            this.itemsService = itemsService;
        }

        public abstract Task<IValidationResult> Validate(TData data, TContext context, string field = null, object config = null);

        /// <summary>
        /// Passes when no tax status applies, or when the status is a sales tax item.
        /// </summary>
        protected async Task<IValidationResult> ValidateValues(ZipCodeValidate zipCode, string taxStatus)
        {
            if (taxStatus.IsNullOrWhitespace() && zipCode != null && !zipCode.Id.IsNullOrWhitespace())
            {
                taxStatus = zipCode.TaxStatus ?? (await zipCodesRepository.GetById(zipCode.Id, true))?.TaxStatus;
            }

            if (taxStatus.IsNullOrWhitespace())
            {
                return new ValidationSuccess();
            }

            var item = await itemsService.GetById(taxStatus, true);
            return item?.Taxable == TaxableStatus.SalesTaxItem
                ? new ValidationSuccess()
                : new ValidationError($"\"{taxStatus}\" is not a sales tax item.");
        }
    }
}
