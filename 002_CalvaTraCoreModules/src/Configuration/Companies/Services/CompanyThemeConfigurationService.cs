using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Configuration;

namespace CalvaTra.Core.Modules.Configuration.Companies.Services
{
    /// <summary>
    /// Stores the theme a company uses, in that company's own database.
    /// </summary>
    public class CompanyThemeConfigurationService : ConfigurationsServiceBase<ThemePreference, CompanyThemeKey>
    {
        public CompanyThemeConfigurationService(ICompanyDbContextFactory dbFactory) : base(dbFactory)
        {
        }
    }
}
