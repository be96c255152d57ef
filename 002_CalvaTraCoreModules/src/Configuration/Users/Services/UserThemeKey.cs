/*
 * Describes one user's theme preference as a configuration key whose module, namespace and key are
 * fixed, with the user id as Id.
 */
using CalvaTra.Core.Modules.Configuration.Configuration;

namespace CalvaTra.Core.Modules.Configuration.Users.Services
{
    public class UserThemeKey : IConfigKey
    {
        public string Module { get { return "user"; } }
        public string Namespace { get { return "preference"; } }
        public string Id { get; set; }
        public string Key { get { return "theme"; } }
        /// <summary>
        /// Only Id varies between instances, and the given user id is stored as is, without any
        /// checks.
        /// </summary>
        public UserThemeKey(string userId)
        {
            this.Id = userId;
        }
    }
}
