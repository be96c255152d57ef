using CalvaTra.Core.Modules.Configuration.Configuration;

namespace CalvaTra.Core.Modules.Configuration.Companies.Services
{
    public class CompanyThemeKey : IConfigKey
    {
        public string Module { get { return "company"; } }
        public string Namespace { get { return "preference"; } }
        /// <summary>
        /// Only Id varies per company; Module, Namespace and Key are fixed for every instance.
        /// </summary>
        public string Id { get; set; }
        public string Key { get { return "theme"; } }
        public CompanyThemeKey(string companyId)
        {
            this.Id = companyId;
        }
    }
}
