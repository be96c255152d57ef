using System.Threading.Tasks;
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Configurations;

namespace CalvaTra.Core.Modules.Configuration.Companies.Repositories
{
    /// <summary>
    /// The setup record of the session's company: the single system_setup row with id "#".
    /// </summary>
    public class SystemSetupRepository : Repository<SystemSetup, CompanyDbContext>
    {
        public const string SetupRecordId = "#";

        public SystemSetupRepository(CompanyDbContext context) : base(context) { }

        public Task<SystemSetup> GetSetupRecordAsync()
        {
            return GetByIdAsync(SetupRecordId, false);
        }
    }
}
