namespace CalvaTra.Core.Modules.Configuration.Users.Authorization.Services
{
    /// <summary>
    /// The policies that can be granted, as the policy trees of the program declare them.
    /// </summary>
    public class PoliciesService
    {
    }
}
