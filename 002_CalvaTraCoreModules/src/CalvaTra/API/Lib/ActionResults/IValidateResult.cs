using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;

namespace CalvaTra.API.Lib.ActionResults
{
    /// <summary>
    /// The outcome of validating, and possibly saving, an entity.
    /// </summary>
    public interface IValidateResult<out TData>
    {
        TData Data { get; }
        ValidationResultList Validation { get; }
        bool IsValid { get; }
    }
}
