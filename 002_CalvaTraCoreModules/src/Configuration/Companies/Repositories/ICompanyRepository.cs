/*
 * Contract for listing companies, all of them or those of one legacy server, read from the
 * application database.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database.ApplicationModels;

namespace CalvaTra.Core.Modules.Configuration.Companies.Repositories
{
    public interface ICompanyRepository
    {
        Task<List<Company>> GetCompanies();

        Task<List<Company>> GetCompaniesByLegacyServerNumberAsync(int legacyServerNumber);
    }
}
