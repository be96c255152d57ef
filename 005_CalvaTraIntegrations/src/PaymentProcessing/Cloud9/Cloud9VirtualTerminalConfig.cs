/*
 * Holds the Cloud 9 merchant credentials and the virtual terminal domain. If any of these values
 * is empty, the terminal service returns an empty URL.
 */
using CalvaTra.API;
using Newtonsoft.Json;

namespace CalvaTra.Integrations.PaymentProcessing.Cloud9
{
    public class Cloud9VirtualTerminalConfig : IIntegrationConfig
    {
        public string GMID { get; set; } = string.Empty;
        public string GTID { get; set; } = string.Empty;
        public string GMPW { get; set; } = string.Empty;
        public string VirtualTerminalDomain { get; set; } = "https://testvterm.c9pg.com";
    }
}
