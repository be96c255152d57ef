/*
 * Exercises form-template management through GraphQL as a company administrator: adding,
 * duplicating, listing by table, removing, naming unnamed schema fields, and checking whether a
 * name is free. Each test signs in through AdminAsync and puts a fresh GUID in its template name,
 * so its templates can be told apart from others in the same company.
 */
using System.Security.Claims;
using System.Text.Json;

namespace CalvaTra.Tests.FormTemplates;

[Collection("app")]
public class FormTemplateTests(AppFixture app)
{
    /// <summary>
    /// Add mutation used by both tests. It returns the schema field names, so names generated for
    /// blank fields can be read.
    /// </summary>
    private const string Add = "mutation($i: FormTemplateInput!) { formTemplateAdd(input: $i) { id name schema { name } } }";

    private async Task<(string Company, string Token)> AdminAsync()
    {
        var company = await app.CompanyIdAsync();
        // The CompanyAdmin claim names the company the token may administer.
        return (company, await app.SignInAsync("forms", new Claim("CompanyAdmin", company)));
    }

    [Fact]
    public async Task AdministratorAddsDuplicatesListsAndRemovesTemplates()
    {
        var (company, token) = await AdminAsync();
        var name = $"Inspection {Guid.NewGuid():N}";
        // The template has one schema field, weight, and is valid for the ITEM table.
        var added = (await app.GraphQLAsync(Add, new { i = new { name, notes = "", schema = new[] { new { name = "weight" } }, validTables = new[] { "ITEM" } } }, token, company))
            .GetProperty("data").GetProperty("formTemplateAdd");
        var copy = (await app.GraphQLAsync("mutation($id: String!, $n: String!) { formTemplateDuplicate(templateId: $id, name: $n) { id } }",
            new { id = added.GetProperty("id").GetString(), n = name + " copy" }, token, company)).GetProperty("data").GetProperty("formTemplateDuplicate");

        // Filtering by ITEM and by the name prefix finds both the original and the copy, because
        // the copy's name starts with the original's.
        var listed = (await app.GraphQLAsync("{ formTemplates(validTables: [ITEM]) { id name schema { name } } }", token: token, company: company))
            .GetProperty("data").GetProperty("formTemplates").EnumerateArray().Where(t => t.GetProperty("name").GetString().StartsWith(name)).ToList();
        var removed = await app.GraphQLAsync("mutation($id: String!) { formTemplateRemove(id: $id) { success } }", new { id = copy.GetProperty("id").GetString() }, token, company);
        var afterRemove = (await app.GraphQLAsync("{ formTemplates { id } }", token: token, company: company)).GetProperty("data").GetProperty("formTemplates");

        // Both listed templates show the weight field, so duplication carries the schema over.
        Assert.Equal(2, listed.Count);
        Assert.All(listed, t => Assert.Equal("weight", t.GetProperty("schema")[0].GetProperty("name").GetString()));
        Assert.True(removed.GetProperty("data").GetProperty("formTemplateRemove").GetProperty("success").GetBoolean());
        Assert.DoesNotContain(afterRemove.EnumerateArray(), t => t.GetProperty("id").GetString() == copy.GetProperty("id").GetString());
    }

    [Fact]
    public async Task UnnamedFieldsGetUniqueNamesAndTakenNamesAreRefused()
    {
        var (company, token) = await AdminAsync();
        var name = $"Checklist {Guid.NewGuid():N}";
        // One field has an empty name and one has a null name.
        var fields = (await app.GraphQLAsync(Add, new { i = new { name, schema = new[] { new { name = "" }, new { name = (string)null } } } }, token, company))
            .GetProperty("data").GetProperty("formTemplateAdd").GetProperty("schema").EnumerateArray().Select(f => f.GetProperty("name").GetString()).ToList();
        JsonElement Validate(JsonElement r) => r.GetProperty("data").GetProperty("formTemplateValidateName").GetProperty("success");
        const string validate = "query($n: String!) { formTemplateValidateName(name: $n) { success } }";

        // Both blank names are replaced by GUID strings that differ from each other.
        Assert.All(fields, f => Assert.True(Guid.TryParse(f, out _)));
        Assert.NotEqual(fields[0], fields[1]);
        // The name just used is reported as taken, while the same name with a suffix is free.
        Assert.False(Validate(await app.GraphQLAsync(validate, new { n = name }, token, company)).GetBoolean());
        Assert.True(Validate(await app.GraphQLAsync(validate, new { n = name + " new" }, token, company)).GetBoolean());
    }
}
