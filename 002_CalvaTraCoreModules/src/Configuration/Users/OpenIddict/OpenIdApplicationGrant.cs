namespace CalvaTra.Core.Modules.Configuration.Users.OpenIddict;

/// <summary>
/// A value an API client is bound to, kept as a property of the client (for example WebStoreId).
/// </summary>
public class OpenIdApplicationGrant
{
    public string Id { get; set; }
    public string Value { get; set; }
}
