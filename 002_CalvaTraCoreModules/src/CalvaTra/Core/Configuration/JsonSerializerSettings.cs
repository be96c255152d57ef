namespace CalvaTra.Core.Configuration
{
    /// <summary>
    /// The JSON settings stored configuration values are written and read with: the snake_case
    /// settings of the database's JSON columns.
    /// </summary>
    public static class JsonSerializerSettings
    {
        public static Newtonsoft.Json.JsonSerializerSettings Settings => Database.ValueConversion.ValueConversionExtensions.JsonSerializerSettings;
    }
}
