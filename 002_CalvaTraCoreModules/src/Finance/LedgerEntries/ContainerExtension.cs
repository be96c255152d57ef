/*
 * Registers the ledger entry validation services, the entry and detail repositories, the entry
 * service and the entry hydrators in the dependency container. Every registration is scoped, so
 * the pieces resolved within one scope share instances.
 */
using CalvaTra.Core.Modules.Finance.LedgerEntries.Hydration;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Repositories;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Services;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Validation;
using Microsoft.Extensions.DependencyInjection;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries;

internal static class ContainerExtension
{
    internal static void AddLedgerServices(this IServiceCollection services)
    {
        services.AddScoped<LedgerEntryValidationService>();
        services.AddScoped<LedgerEntryDetailValidationService>();
        services.AddScoped<ILedgerEntryRepository, LedgerEntryRepository>();
        services.AddScoped<ILedgerEntryDetailRepository, LedgerEntryDetailRepository>();
        services.AddScoped<ILedgerEntryService, LedgerEntryService>();

        // Both hydrators share the ILedgerEntryHydrator interface. Resolving
        // IEnumerable<ILedgerEntryHydrator> yields both, in registration order, while resolving a
        // single ILedgerEntryHydrator yields the last one registered, BankTransferHydrator.
        services.AddScoped<ILedgerEntryHydrator, CheckHydrator>();
        services.AddScoped<ILedgerEntryHydrator, BankTransferHydrator>();
    }
}
