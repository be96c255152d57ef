/*
 * Checks that the test host starts and answers an unknown path with 404 Not Found.
 */
namespace CalvaTra.Tests;

[Collection("app")]
public class StartTests(AppFixture app)
{
    [Fact]
    public async Task HostStartsAndServesRequests()
    {
        var response = await app.CreateClient().GetAsync("/no-such-page");

        Assert.Equal(System.Net.HttpStatusCode.NotFound, response.StatusCode);
    }
}
