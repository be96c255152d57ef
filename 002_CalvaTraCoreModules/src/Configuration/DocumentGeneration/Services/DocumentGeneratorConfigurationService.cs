/*
 * Reads and stores document generator configurations as untyped object values addressed by
 * DocumentGeneratorConfigurationKey. All of its behaviour comes from ConfigurationsServiceBase,
 * which receives the company database factory.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services.Models;
using CalvaTra.Core.Modules.Configuration.Configuration;
using System.Linq.Expressions;

namespace CalvaTra.Core.Modules.Configuration.DocumentGeneration.Services
{
    public class DocumentGeneratorConfigurationService: ConfigurationsServiceBase<object, DocumentGeneratorConfigurationKey>
    {
        public DocumentGeneratorConfigurationService(ICompanyDbContextFactory dbFactory) : base(dbFactory)
        {
        }
    }
}
