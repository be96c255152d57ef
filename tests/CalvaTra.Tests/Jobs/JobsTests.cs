/*
 * Saves a job through IJobsService in a scope set to the test company and reads it back from a
 * fresh scope. It also checks that a job whose BillCodeDetailCombineSubJobclass is "X" fails
 * validation, while "D" is accepted.
 */
using CalvaTra.API.Modules.Jobs.Services;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.DataModels.Jobs;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Jobs;

/// <summary>
/// The jobs service as the program registers it, with the session set to the test company.
/// </summary>
[Collection("app")]
public class JobsTests(AppFixture app)
{
    /// <summary>
    /// Configure runs before any service is resolved, so the jobs service works against the test
    /// company; the caller disposes the scope.
    /// </summary>
    private async Task<IServiceScope> CompanyScopeAsync()
    {
        var scope = app.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<ScopeConfigurationService>().Configure(await app.CompanyIdAsync());
        return scope;
    }

    [Fact]
    public async Task AJobIsSavedAndReadBack()
    {
        var id = $"J{Random.Shared.Next():X}";
        // The save happens in one scope that is disposed before a second scope reads the job, so
        // the read cannot be served by the saving scope's services.
        using (var scope = await CompanyScopeAsync())
        {
            var service = scope.ServiceProvider.GetRequiredService<IJobsService>();
            var saved = await service.ValidateAndSave(await service.New(new Job { Id = id, Name = "Barn roof", BillCodeDetailCombineSubJobclass = "D" }));
            Assert.True(saved.IsValid);
        }

        using var reader = await CompanyScopeAsync();
        Assert.Equal("Barn roof", (await reader.ServiceProvider.GetRequiredService<IJobsService>().GetById(id)).Data.Name);
    }

    [Fact]
    public async Task AJobWithAnUnknownBillCodeIsRefused()
    {
        using var scope = await CompanyScopeAsync();
        var service = scope.ServiceProvider.GetRequiredService<IJobsService>();

        // The only assertion is that the save is refused; no specific field is checked.
        var saved = await service.ValidateAndSave(await service.New(new Job { Id = $"J{Random.Shared.Next():X}", BillCodeDetailCombineSubJobclass = "X" }));

        Assert.False(saved.IsValid);
    }
}
