using System.Threading.Tasks;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services
{
    /// <summary>
    /// Validates entities of type <typeparamref name="TData"/> in a context of type
    /// <typeparamref name="TContext"/>.
    /// </summary>
    public interface IValidatorService<TData, TContext> : IValidatorService
    {
        Task<ValidationResultList> Validate(TData data, TContext context);
    }
}
