using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;

namespace CalvaTra.API.Lib.ActionResults
{
    /// <summary>
    /// The outcome of deleting an entity: the validation of the delete and whether a row was
    /// deleted.
    /// </summary>
    public class DeleteResult
    {
        public DeleteResult(ValidationResultList validation, bool deleted)
        {
            Validation = validation;
            Deleted = deleted;
        }

        public ValidationResultList Validation { get; }
        public bool Deleted { get; }

        public bool IsValid => Validation?.IsValid ?? false;
    }
}
