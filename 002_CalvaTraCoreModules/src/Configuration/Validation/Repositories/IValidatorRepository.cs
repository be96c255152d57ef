/*
 * Declares how validator configurations are stored: listing those of one entity type, reading one
 * by its Guid, saving one and getting a validator back, and deleting one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.DataModels.Validation;

namespace CalvaTra.Core.Modules.Configuration.Validation.Repositories
{
    /// <summary>
    /// The stored validator configurations of the company.
    /// </summary>
    public interface IValidatorRepository
    {
        Task<IList<Validator>> GetValidatorsForEntityType(string entityType);
        Task<Validator> GetValidatorById(Guid validatorId);
        Task<Validator> SaveValidator(Validator validator);
        Task DeleteValidator(Validator validator);
    }
}
