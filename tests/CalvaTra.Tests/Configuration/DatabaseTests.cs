/*
 * Checks that after start neither the application database nor the shared company's database has
 * pending EF Core migrations, and that a board saved through a context from
 * ICompanyDbContextFactory is read back by a second, separate context.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Lumber;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Tests.Configuration;

[Collection("app")]
public class DatabaseTests(AppFixture app)
{
    [Fact]
    public async Task ApplicationDatabaseIsUpToDateAfterStart()
    {
        using var scope = app.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

        Assert.Empty(await context.Database.GetPendingMigrationsAsync());
    }

    [Fact]
    public async Task CompanyDatabaseMigratesAndReadsBackThroughTheFactory()
    {
        var companyId = await app.CompanyIdAsync();
        using var scope = app.Services.CreateScope();
        var factory = scope.ServiceProvider.GetRequiredService<ICompanyDbContextFactory>();

        await using (var context = factory.CreateDbContextFromCompanyId(companyId))
        {
            Assert.Empty(await context.Database.GetPendingMigrationsAsync());
            // Saved within the first context and disposed with it before reading back.
            context.Board.Add(new Board { LoadNumber = 1, BoardId = 7, ProductionRunNumber = "R1", Species = "Oak" });
            await context.SaveChangesAsync();
        }

        // A new context has nothing tracked, so the species must come from the stored row.
        await using var reread = factory.CreateDbContextFromCompanyId(companyId);
        Assert.Equal("Oak", (await reread.Board.SingleAsync(b => b.BoardId == 7 && b.LoadNumber == 1)).Species);
    }
}
