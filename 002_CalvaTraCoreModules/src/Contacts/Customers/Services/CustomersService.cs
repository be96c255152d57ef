using System;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Lib.Database.SuperSearch;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Contacts.CodeGeneration.Services;
using CalvaTra.Core.Modules.Contacts.Customers.Events;
using CalvaTra.Core.Modules.Contacts.Customers.Models;
using CalvaTra.Core.Modules.Contacts.Customers.Repositories;
using CalvaTra.Core.Modules.Contacts.Customers.Validation;
using CalvaTra.Core.Modules.Contacts.Names.Models;
using CalvaTra.Core.Modules.Contacts.Names.Services;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Models;
using CalvaTra.Core.Modules.Contacts.ZipCodes.Services;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;
using EntityState = CalvaTra.API.Validation.EntityState;

namespace CalvaTra.Core.Modules.Contacts.Customers.Services
{
    /// <summary>
    /// Creates, validates and saves customers, saving a new zip code when the customer is created
    /// and a new ship-to name with the customer, and publishing an address change event.
    /// </summary>
    public class CustomersService : ICustomersService
    {
        private readonly ICustomersRepository customersRepository;
        private readonly CustomerValidationService validation;
        private readonly IZipCodesService zipCodesService;
        private readonly INamesService namesService;
        private readonly CodeGeneratorService codeGenerator;
        private readonly CompanyDbContext context;
        private readonly EventBus eventBus;

        public CustomersService(ICustomersRepository customersRepository, CustomerValidationService validation,
            IZipCodesService zipCodesService, INamesService namesService, CodeGeneratorService codeGenerator,
            CompanyDbContext context, EventBus eventBus)
        {
            this.customersRepository = customersRepository;
            this.validation = validation;
            this.zipCodesService = zipCodesService;
            this.namesService = namesService;
            this.codeGenerator = codeGenerator;
            this.context = context;
            this.eventBus = eventBus;
        }

        /// <summary>
        /// Returns null when no customer has the id.
        /// </summary>
        public async Task<CustomerResult> GetById(string id, bool untracked = false)
        {
            var customer = await customersRepository.GetById(id, untracked);

            if (customer is null)
            {
                return null;
            }

            return new CustomerResult
            {
                State = EntityState.Existing,
                Data = customer,
                ZipCodeResult = customer.ZipCode is not null ? new ZipCodeResult
                {
                    State = EntityState.Existing,
                    Data = customer.ZipCode
                } : null
            };
        }

        /// <summary>
        /// The quote record id must start with a double quote; the default quote record may be
        /// missing, any other must exist. Its values fill the fields the new customer leaves empty.
        /// </summary>
        public async Task<CustomerResult> New(Customer customer, string quoteRecordId = ICustomersService.DefaultQuoteRecordId)
        {
            if (string.IsNullOrEmpty(quoteRecordId))
            {
                quoteRecordId = ICustomersService.DefaultQuoteRecordId;
            }

            if (!quoteRecordId.StartsWith("\""))
            {
                throw new ArgumentException($"Invalid quote record '{quoteRecordId}'");
            }

            // An attached zip code's id wins over ZipCodeId; an unknown zip code that came with
            // the customer is saved at once, so a ship-to name in the same zip code finds it
            // stored instead of adding it a second time.
            var zipCodeId = customer.ZipCode?.Id ?? customer.ZipCodeId;
            ZipCodeResult zipResult = null;

            if (!string.IsNullOrWhiteSpace(zipCodeId))
            {
                zipResult = await zipCodesService.GetById(zipCodeId);

                if (zipResult != null)
                {
                    customer.ZipCode = zipResult.Data;
                }
                else if (customer.ZipCode != null)
                {
                    zipResult = await zipCodesService.New(customer.ZipCode);
                    await zipCodesService.Save(await zipCodesService.Validate(zipResult));
                }
            }

            if (customer.Id.IsNullOrWhitespace())
            {
                customer.Id = codeGenerator.GetCode(customer);
            }

            var quoteRecord = await customersRepository.GetById(quoteRecordId, true);

            if (quoteRecord is null && quoteRecordId != ICustomersService.DefaultQuoteRecordId)
            {
                throw new ArgumentException($"Invalid quote record '{quoteRecordId}'");
            }

            if (quoteRecord is not null)
            {
                new CustomerQuoteRecordMapper().Map(quoteRecord, customer);
            }

            await customersRepository.Add(customer);

            return new CustomerResult
            {
                State = EntityState.New,
                Data = customer,
                ZipCodeResult = zipResult
            };
        }

        /// <summary>
        /// A new zip code and a new ship-to name are validated as children, so either one failing
        /// makes the whole result invalid.
        /// </summary>
        public async Task<CustomerValidateResult> Validate(CustomerResult customerResult)
        {
            var customer = customerResult.Data;
            var validationResult = await validation.Validate(customer, customerResult.GenerateValidationContext());

            if (customerResult.ZipCodeResult is { State: EntityState.New })
            {
                var zipValidationResult = await zipCodesService.Validate(customerResult.ZipCodeResult);
                validationResult.AddChild(nameof(Customer.ZipCode), zipValidationResult);
            }

            if (customerResult.ShipToNameResult is { State: EntityState.New })
            {
                var nameValidationResult = await namesService.Validate(customerResult.ShipToNameResult);
                validationResult.AddChild(nameof(Customer.ShipToName), nameValidationResult);
            }

            return new CustomerValidateResult
            {
                Data = validationResult.IsValid ? customer : null,
                Result = customerResult,
                Validation = validationResult
            };
        }

        public async Task<CustomerSaveResult> ValidateAndSave(CustomerResult customerResult)
        {
            var validateResult = await Validate(customerResult);
            return await Save(validateResult);
        }

        /// <summary>
        /// Nothing is written unless validation passed (a new zip code was saved by New). A new
        /// ship-to name is saved by its own save, which writes the customer with it and publishes
        /// the name's address change, in the customer's transaction.
        /// </summary>
        public async Task<CustomerSaveResult> Save(CustomerValidateResult validateResult)
        {
            var customer = validateResult.Data;

            if (customer is null || !validateResult.IsValid)
            {
                return CustomerSaveResult.FromValidationResult(validateResult);
            }

            // Read before saving, since afterwards there is nothing left to compare.
            var changedFields = customersRepository.ChangedFields(customer);

            await customersRepository.BeginTransaction();

            const string shipToNameKey = nameof(Customer.ShipToName);
            if (validateResult.Result.ShipToNameResult is { State: EntityState.New } && validateResult.Validation.HasChild(shipToNameKey))
            {
                var nameValidation = validateResult.Validation.GetChild<NameValidateResult>(shipToNameKey);
                await namesService.Save(nameValidation);
                customer.ShipToNameId = nameValidation.Data.Id;
                customer.ShipToName = nameValidation.Data;
            }

            await customersRepository.Save(customer);

            // Geocoding is started only when the street address or zip code changed.
            if (changedFields.AnyKeys(nameof(Customer.StreetAddress), nameof(Customer.ZipCodeId)))
            {
                // A customer linked to another zip code by its id is geocoded with that zip code.
                if (customer.ZipCode is null && !customer.ZipCodeId.IsNullOrWhitespace())
                {
                    customer.ZipCode = (await zipCodesService.GetById(customer.ZipCodeId))?.Data;
                }

                await eventBus.PublishAsync(new CustomerAddressChangeEvent(customer));
            }

            return CustomerSaveResult.FromValidationResult(validateResult);
        }

        public IQueryable<Customer> SearchBy(string searchBy, bool untracked = false)
        {
            IQueryable<Customer> query;

            if (searchBy.IsNullOrWhitespace())
            {
                query = context.Customer.AsQueryable();
            }
            else
            {
                var search = context.GenerateSearchSql<Customer>(searchBy);
                query = context.Customer.FromSqlRaw(search.Sql, search.Parameters);
            }

            if (untracked)
            {
                query = query.AsNoTracking();
            }

            return query;
        }
    }
}
