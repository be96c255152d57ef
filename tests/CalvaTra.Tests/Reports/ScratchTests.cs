using System.Net.Http.Json;
namespace CalvaTra.Tests.Reports;

[Collection("app")]
public class ScratchTests(AppFixture app)
{
    [Fact]
    public async Task Scratch()
    {
        var client = app.CreateClient();
        var response = await client.PostAsync("/graphql", JsonContent.Create(new { query = "{ __typename }" }));
        var text = await response.Content.ReadAsStringAsync();
        File.WriteAllText("/tmp/i11_scratch.txt", text);
    }
}
