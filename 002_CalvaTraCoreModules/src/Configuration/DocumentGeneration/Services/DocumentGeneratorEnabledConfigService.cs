/*
 * Reads and stores the boolean enabled flag of each generator, addressed by
 * DocumentGeneratorEnabledConfigKey. All of its logic lives in ConfigurationsServiceBase.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services.Models;
using CalvaTra.Core.Modules.Configuration.Configuration;
using System.Linq.Expressions;

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services
{
    public class DocumentGeneratorEnabledConfigService : ConfigurationsServiceBase<bool,DocumentGeneratorEnabledConfigKey>
    {
        public DocumentGeneratorEnabledConfigService(ICompanyDbContextFactory dbFactory) : base(dbFactory)
        {
        }
    }
}
