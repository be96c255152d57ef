/*
 * Wraps the salesperson repository so that callers work with SalespersonResult objects. GetById
 * marks a loaded salesperson Existing. New fills a blank id from the code generator, adds the
 * entity and marks it New. ValidateAndSave writes the entity through the repository, while Delete
 * and SearchBy pass straight through.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.Validation;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.Core.Modules.Contacts.CodeGeneration.Services;
using CalvaTra.Core.Modules.Contacts.Salespeople.Models;
using CalvaTra.Core.Modules.Contacts.Salespeople.Repositories;
using CalvaTra.DataModels.Salespeople;

namespace CalvaTra.Core.Modules.Contacts.Salespeople.Services
{
    /// <summary>
    /// Creates, saves, deletes and searches salespeople.
    /// </summary>
    public class SalespersonService : ISalespersonService
    {
        private readonly ISalespersonRepository salespersonRepository;
        private readonly CodeGeneratorService codeGenerator;

        public SalespersonService(ISalespersonRepository salespersonRepository, CodeGeneratorService codeGenerator)
        {
            this.salespersonRepository = salespersonRepository;
            this.codeGenerator = codeGenerator;
        }

        /// <summary>
        /// Returns null when no salesperson has the id.
        /// </summary>
        public async Task<SalespersonResult> GetById(string id, bool untracked = false)
        {
            var salesperson = await salespersonRepository.GetById(id, untracked);

            if (salesperson is null)
            {
                return null;
            }

            return new SalespersonResult
            {
                State = EntityState.Existing,
                Data = salesperson
            };
        }

        /// <summary>
        /// A code is generated only when no id was given. The salesperson is tracked; it is written
        /// by ValidateAndSave.
        /// </summary>
        public async Task<SalespersonResult> New(Salesperson salesperson)
        {
            // A whitespace id counts as missing: "  " is replaced by a generated code, while "S1"
            // is kept as given.
            if (salesperson.Id.IsNullOrWhitespace())
            {
                salesperson.Id = codeGenerator.GetCode(salesperson);
            }

            // The id is set before Add, so the entity enters the repository with its final key.
            await salespersonRepository.Add(salesperson);

            return new SalespersonResult
            {
                State = EntityState.New,
                Data = salesperson
            };
        }

        /// <summary>
        /// Salespeople have no validators, so the salesperson is saved with a result that holds no
        /// notices.
        /// </summary>
        public async Task<SalespersonSaveResult> ValidateAndSave(SalespersonResult salespersonResult)
        {
            var validation = new ValidationResultList();
            // Data is set only when the new list reports valid, and the null test below then
            // decides whether Save runs. The save therefore depends on IsValid of an empty list.
            var validateResult = new SalespersonValidateResult
            {
                Data = validation.IsValid ? salespersonResult.Data : null,
                Result = salespersonResult,
                Validation = validation
            };

            if (validateResult.Data is not null)
            {
                await salespersonRepository.Save(validateResult.Data);
            }

            // The result is built from the validation outcome only, and the same kind of wrapper
            // is returned whether or not Save ran.
            return SalespersonSaveResult.FromValidationResult(validateResult);
        }

        public Task<bool> Delete(SalespersonResult salesperson)
        {
            // Passes the wrapped entity, so the caller's SalespersonResult must not be null.
            return salespersonRepository.Delete(salesperson.Data);
        }

        public IQueryable<Salesperson> SearchBy(string searchBy, bool untracked = false)
        {
            return salespersonRepository.SearchBy(searchBy, untracked);
        }
    }
}
