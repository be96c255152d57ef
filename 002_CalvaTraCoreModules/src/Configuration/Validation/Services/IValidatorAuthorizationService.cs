using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Configuration.Validation.Services
{
    /// <summary>
    /// Tells whether the current user satisfies the named policy, e.g. to dismiss a notice.
    /// </summary>
    public interface IValidatorAuthorizationService
    {
        Task<bool> IsAuthorized(string permission);
    }
}
