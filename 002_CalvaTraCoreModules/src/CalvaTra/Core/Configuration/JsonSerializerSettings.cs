namespace CalvaTra.Core.Configuration
{
    /// <summary>
    /// The one set of JSON settings the stored configuration values are written and read with.
    /// </summary>
    public static class JsonSerializerSettings
    {
        public static readonly Newtonsoft.Json.JsonSerializerSettings Settings = new Newtonsoft.Json.JsonSerializerSettings();
    }
}
