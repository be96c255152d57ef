using CalvaTra.Core.Lib;

namespace CalvaTra.Core.Modules.Configuration.Companies.Services
{
    /// <summary>
    /// A colour theme by name and whether it is shown light or dark.
    /// </summary>
    public class ThemePreference
    {
        public ThemePreference(string name, ThemeMode mode)
        {
            Name = name;
            Mode = mode;
        }

        public string Name { get; set; }
        public ThemeMode Mode { get; set; }
    }
}
