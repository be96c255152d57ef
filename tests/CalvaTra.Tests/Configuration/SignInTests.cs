/*
 * Checks sign-in and authorization through GraphQL: a token with the SystemAdmin claim reaches
 * applicationConnectionInfo, a user without it gets AUTH_NOT_AUTHORIZED, and a wrong password
 * gives success false.
 */
using System.Security.Claims;

namespace CalvaTra.Tests.Configuration;

[Collection("app")]
public class SignInTests(AppFixture app)
{
    [Fact]
    public async Task SignedInUserReachesAdministratorField()
    {
        var token = await app.SignInAsync("admin", new Claim("SystemAdmin", "true"));

        var result = await app.GraphQLAsync("{ applicationConnectionInfo { database } }", token: token);

        // Only the part before the first underscore is compared, so "calvatra" and
        // "calvatra_suffix" both pass.
        Assert.Equal("calvatra", result.GetProperty("data").GetProperty("applicationConnectionInfo").GetProperty("database").GetString().Split('_')[0]);
    }

    [Fact]
    public async Task WrongPasswordIsRefused()
    {
        var user = await app.CreateUserAsync("user");

        // Sent without a token; the user name is placed straight into the query text.
        var result = await app.GraphQLAsync("mutation { signin(username: \"" + user.UserName + "\", password: \"wrong\") { success message } }");

        Assert.False(result.GetProperty("data").GetProperty("signin").GetProperty("success").GetBoolean());
    }

    [Fact]
    public async Task AdministratorFieldRefusesOtherUsers()
    {
        var token = await app.SignInAsync("user");

        var result = await app.GraphQLAsync("{ applicationConnectionInfo { database } }", token: token);

        // The refusal arrives as an error code rather than as null data alone.
        Assert.Equal("AUTH_NOT_AUTHORIZED", result.GetProperty("errors")[0].GetProperty("extensions").GetProperty("code").GetString());
    }
}
