/*
 * Handles company events by reloading the domain cache and then updating the company's OpenID
 * application. An update that carries a change set does this only when PublicUrl is among the
 * changed keys. Any other event does it unconditionally, including an update with no change set.
 */
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.Companies.Events;
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.OAuthServices;

public class CompanyUpdatedEventHandler : IEventHandler<CompanyUpdatedEvent>
{
    private readonly OpenIdAppManager appManager;
    private readonly CompanyDomainCache companyDomainCache;

    public CompanyUpdatedEventHandler(OpenIdAppManager appManager, CompanyDomainCache companyDomainCache)
    {
        this.appManager = appManager;
        this.companyDomainCache = companyDomainCache;
    }

    public Task Handle(CompanyUpdatedEvent ev)
    {
        if (ev != null && ev.EventType == API.Lib.Events.EntityEventTypes.Update && ev.Changes != null)
        {
            if (ev.Changes.AnyKeys(nameof(Company.PublicUrl)))
            {
                companyDomainCache.RefreshDomains();
                return appManager.UpdateCompany(ev.Company);
            }

            // An update that did not touch PublicUrl needs no cache reload and no app change.
            return Task.CompletedTask;
        }

        // Inserts, deletes and change-less updates all land here.
        companyDomainCache.RefreshDomains();
        return appManager.UpdateCompany(ev.Company);
    }
}
