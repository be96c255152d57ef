namespace CalvaTra.Core.Lib
{
    /// <summary>
    /// Whether the server starts a legacy server itself; stored by name.
    /// </summary>
    public enum LegacyServerStartup
    {
        Automatic,
        Manual
    }
}
