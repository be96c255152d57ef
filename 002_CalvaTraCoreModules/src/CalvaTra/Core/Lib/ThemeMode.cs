/*
 * Defines the Light and Dark theme modes; Light is the zero value, so it is the default.
 */
namespace CalvaTra.Core.Lib
{
    public enum ThemeMode
    {
        Light,
        Dark
    }
}
