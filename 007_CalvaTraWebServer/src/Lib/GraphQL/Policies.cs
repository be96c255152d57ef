namespace CalvaTra.WebServer.Lib.GraphQL
{
    /// <summary>
    /// Names of the authorization policies the web server registers.
    /// </summary>
    public static class CorePolicies
    {
        public const string AllowAnonymous = "AllowAnonymous";
        public const string CompanyAdmin = "CompanyAdmin";
    }

    public static class Policies
    {
        public const string CompanyAdmin = CorePolicies.CompanyAdmin;
        public const string SystemAdmin = "SystemAdmin";
    }
}
