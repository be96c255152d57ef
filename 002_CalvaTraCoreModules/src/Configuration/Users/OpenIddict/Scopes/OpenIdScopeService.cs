namespace CalvaTra.Core.Modules.Configuration.Users.OpenIddict.Scopes;

/// <summary>
/// The scopes API clients can be given: the OpenIddict scopes of the application database.
/// </summary>
public class OpenIdScopeService
{
}
