namespace CalvaTra.WebServer.Modules.Configuration.Companies.Models
{
    /// <summary>
    /// Result of trying to connect with a company's connection string.
    /// </summary>
    public class CompanyConnectionStringVerificationResult
    {
        /// <summary>
        /// Message to the user about the verification attempt.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Were we able to successfully connect to the database?
        /// </summary>
        public bool Success { get; set; }
    }
}
