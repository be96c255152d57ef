using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Configuration.Companies.Services;
using System.Threading.Tasks;
using CalvaTra.Core.Lib;
using CalvaTra.Core.Modules.Configuration.Configuration;

namespace CalvaTra.Core.Modules.Configuration.Users.Services
{
    /// <summary>
    /// Per-user theme preferences, read from the company database named by companyId.
    /// </summary>
    public class UserThemeConfigurationService : ConfigurationsServiceBase<ThemePreference, UserThemeKey>
    {
        private readonly CompanyThemeConfigurationService companyThemeConfigurationService;

        public UserThemeConfigurationService(ICompanyDbContextFactory dbFactory,
            CompanyThemeConfigurationService companyThemeConfigurationService) : base(dbFactory)
        {
            this.companyThemeConfigurationService = companyThemeConfigurationService;
        }

        /// <summary>
        /// returns the user-specified theme. If there is none - returns the company's theme.
        /// If there is none - returns default theme (blue light)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public async Task<ThemePreference> GetThemeForUser(string userId, string companyId)
        {
            // Looks up the theme of the user
            ThemePreference company = await GetConfigurationValueAsync(new UserThemeKey(userId), companyId: companyId);
            // The user's own preference wins over the company's.
            if (company != null)
                return company;

            // If user theme is not set - looks up company theme
            // Comes back with blue light theme as a default value
            company = await companyThemeConfigurationService.GetConfigurationValueAsync(new CompanyThemeKey(companyId), companyId: companyId);
            // Neither the user nor the company having a theme yields blue in light mode.
            return company ?? new ThemePreference("blue", ThemeMode.Light);
        }
    }
}
