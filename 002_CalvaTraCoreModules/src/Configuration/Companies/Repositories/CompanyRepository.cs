/*
 * Serves the company lookup contract from the application database, through the base repository's
 * untracked query, either for every company or for the companies of one legacy server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Configuration.Companies.Repositories
{
    /// <summary>
    /// Reads the companies of the application database, untracked.
    /// </summary>
    public class CompanyRepository : Repository<Company, ApplicationDbContext>, ICompanyRepository
    {
        public CompanyRepository(ApplicationDbContext context) : base(context) { }

        public Task<List<Company>> GetCompanies()
        {
            return Get(false).ToListAsync();
        }

        public Task<List<Company>> GetCompaniesByLegacyServerNumberAsync(int legacyServerNumber)
        {
            // A server number that no company has gives an empty list, not null.
            return Get(false).Where(c => c.LegacyServerNumber == legacyServerNumber).ToListAsync();
        }
    }
}
