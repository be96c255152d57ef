using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;

namespace CalvaTra.API.Lib.ActionResults
{
    /// <summary>
    /// The outcome of validating the entity of a get result: Data is the entity when it may be
    /// saved, Result the get result it came from.
    /// </summary>
    public class ValidateResult<TData, TResult> : IValidateResult<TData>
        where TResult : IGetResult<TData>
    {
        public TData Data { get; set; }
        public TResult Result { get; set; }
        public ValidationResultList Validation { get; set; }

        public bool IsValid => Validation?.IsValid ?? false;
    }

    /// <summary>
    /// The outcome of validating an entity on its own.
    /// </summary>
    public class ValidateResult
    {
        public ValidateResult(ValidationResultList validation)
        {
            Validation = validation;
        }

        public ValidationResultList Validation { get; }

        public bool IsValid => Validation?.IsValid ?? false;
    }
}
