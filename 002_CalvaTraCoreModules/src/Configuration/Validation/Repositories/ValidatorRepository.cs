/*
 * Reads and writes validators through the company database context: lookups by entity type or by
 * id, and save and delete calls that each commit at once with SaveChangesAsync. Saving also stamps
 * the Added and Updated times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

using CalvaTra.DataModels.Validation;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.Core.Modules.Configuration.Validation.Repositories
{

    /// <inheritdoc cref="IValidatorRepository"/>
    public class ValidatorRepository : IValidatorRepository
    {
        private readonly CompanyDbContext context;

        /// <summary>
        /// Creates a new validator repository with the specified database context.
        /// </summary>
        public ValidatorRepository(CompanyDbContext context)
        {
            this.context = context;
        }


        /// <inheritdoc />
        public async Task<IList<Validator>> GetValidatorsForEntityType(string entityType)
        {
            // Matches Entity by exact string and returns an empty list when no validator matches.
            return await context.Validators.Where(v => v.Entity == entityType).ToListAsync();
        }

        /// <inheritdoc />
        public async Task<Validator> GetValidatorById(Guid validatorId)
        {
            // FindAsync checks entities the context already tracks before querying, and yields
            // null when the id is absent.
            return await context.Validators.FindAsync(validatorId);
        }

        /// <inheritdoc />
        public async Task<Validator> SaveValidator(Validator validator)
        {
            // Newness is judged only from entities this context already tracks, so a validator not
            // loaded here is added as new.
            var isNew = context.Validators.Local.FirstOrDefault(v => v.Id == validator.Id) == null;
            var updatedTime = DateTime.Now;

            if (isNew)
            {
                // A new validator gets identical local-time Added and Updated values.
                validator.Added = updatedTime;
                context.Validators.Add(validator);
            }

            validator.Updated = updatedTime;

            await context.SaveChangesAsync();
            return validator;
        }

        /// <inheritdoc />
        public async Task DeleteValidator(Validator validator)
        {
            context.Validators.Remove(validator);

            await context.SaveChangesAsync();
        }
    }
}
