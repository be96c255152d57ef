/*
 * Provides GraphQL queries over the company's system setup data and the application database
 * connection. CompanyInfo projects the single setup row with Id "#" into a CompanyInfo.
 * GetSystemSetup hands the whole SystemSetup set to HotChocolate's filtering and sorting.
 * ApplicationConnectionInfo wraps the DefaultConnection string and is limited to system admins.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.WebServer.Modules.Configuration.Setup.Models;
using HotChocolate;
using HotChocolate.Data;
using CalvaTra.DataModels.Configurations;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using CalvaTra.DataModels.Documents;
using CalvaTra.Core.Modules.Configuration.Companies.Models;

namespace CalvaTra.WebServer.Modules.Configuration.Setup
{
    [ExtendObjectType(OperationTypeNames.Query)]
    public class SetupQueries
    {
        [UseFiltering]
        [UseSorting]
        public async Task<CompanyInfo> CompanyInfo(
            [Service] ICompanyDbContextFactory factory)
        {
            var context = factory.CreateDbContext();
            // Yields null when no setup row with Id "#" exists, and the coordinates are read from
            // Field202 and Field203.
            return await context.SystemSetup
                .Where(s => s.Id == "#")
                .Select(s => new CompanyInfo()
                {
                    Address = s.StreetAddress,
                    Email = s.Email,
                    Fax = s.Fax,
                    Lattitude = s.Field202,
                    Longitude = s.Field203,
                    Name = s.Name,
                    PhoneNumber = s.Phone,
                    Website = s.Website,
                    ZipCode = s.ZipCode,
                    ZipCodeId = s.ZipCodeId
                }).FirstOrDefaultAsync();
        }

        [Authorize(Policy = "SystemSetupRead")]
        [UseFiltering]
        [UseSorting]
        public IQueryable<SystemSetup> GetSystemSetup(
            [Service] ICompanyDbContextFactory factory)
        {
            var context = factory.CreateDbContext();
            // Returned as an unexecuted IQueryable, so the filtering and sorting middleware can
            // fold their conditions into the database query.
            return context.SystemSetup;
        }

        [Authorize(Policy = "SystemAdmin")]
        public PostgresConnectionInfo ApplicationConnectionInfo([Service] IConfiguration config)
        {
            return new PostgresConnectionInfo(config.GetConnectionString("DefaultConnection"));
        }
    }
}
