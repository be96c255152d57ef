using CalvaTra.Core.Configuration.IdGen;
using CalvaTra.Core.Modules.Finance.GlAccounts;
using CalvaTra.Core.Modules.Finance.LedgerEntries;
using CalvaTra.Core.Modules.Jobs;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Finance
{
    internal static class ContainerExtension
    {
        /// <summary>
        /// Registers the finance module: GL accounts, ledger entries with the id generator their
        /// ids come from, and jobs.
        /// </summary>
        internal static void AddFinanceServices(this IServiceCollection services)
        {
            services.AddIdGenerator();
            services.AddGlAccountsServices();
            services.AddLedgerServices();
            services.AddJobServices();
        }
    }
}
