using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using static OpenIddict.Abstractions.OpenIddictConstants;

namespace CalvaTra.Core.Modules.Configuration.Users.OpenIddict;

/// <summary>
/// Converts between scope names and the scope permissions of an API client, and between grants
/// and the client's properties. The "company" property holds the company the client belongs to
/// and is not a grant.
/// </summary>
public static class OpenIdScopeHelpers
{
    public const string CompanyProperty = "company";

    public static IEnumerable<string> SerializeScopes(IEnumerable<string> scopes)
    {
        return scopes.Select(scope => Permissions.Prefixes.Scope + scope);
    }

    /// <summary>
    /// The scope names among the client's permissions (a JSON array).
    /// </summary>
    public static IList<string> ParseScopes(string permissions)
    {
        if (string.IsNullOrEmpty(permissions))
        {
            return new List<string>();
        }

        return JsonSerializer.Deserialize<List<string>>(permissions)
            .Where(permission => permission.StartsWith(Permissions.Prefixes.Scope))
            .Select(permission => permission.Substring(Permissions.Prefixes.Scope.Length))
            .ToList();
    }

    /// <summary>
    /// The grants among the client's properties (a JSON object).
    /// </summary>
    public static IEnumerable<OpenIdApplicationGrant> ParseGrants(string properties)
    {
        if (string.IsNullOrEmpty(properties))
        {
            return Enumerable.Empty<OpenIdApplicationGrant>();
        }

        using var document = JsonDocument.Parse(properties);
        return document.RootElement.EnumerateObject()
            .Where(property => property.Name != CompanyProperty)
            .Select(property => new OpenIdApplicationGrant
            {
                Id = property.Name,
                Value = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText()
            })
            .ToList();
    }

    /// <summary>
    /// The client's properties with its grants replaced by the given ones.
    /// </summary>
    public static string StringifyGrants(string properties, IEnumerable<OpenIdApplicationGrant> grants)
    {
        var result = new JsonObject();
        if (!string.IsNullOrEmpty(properties) && JsonNode.Parse(properties) is JsonObject existing && existing[CompanyProperty] != null)
        {
            result[CompanyProperty] = existing[CompanyProperty].DeepClone();
        }

        foreach (var grant in grants ?? Enumerable.Empty<OpenIdApplicationGrant>())
        {
            result[grant.Id] = grant.Value;
        }

        return result.ToJsonString();
    }
}
