/*
 * Builds a signed Cloud 9 virtual terminal sale URL for a transaction and an amount. The merchant
 * ID is hashed into a partner ID, and a seed is hashed from the transaction, the IDs, a UTC
 * timestamp and the password. The amount, IDs, timestamp and seed then go into the query string.
 * The static descriptors register the service as the cloud9 virtual terminal processor.
 */
using CalvaTra.API;
using CalvaTra.API.PaymentProcessing;
using Microsoft.AspNetCore.Http.Features;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace CalvaTra.Integrations.PaymentProcessing.Cloud9;

public class Cloud9VirtualTerminalService : IVTermPaymentProcessorService
{
    private readonly Cloud9VirtualTerminalConfig config;

    public static IFeatureDescriptor FeatureDescriptor { get => IVTermPaymentProcessorService.FeatureDescriptor; }
    public static IIntegrationDescriptor IntegrationDescriptor { get => new IntegrationDescriptor("cloud9", "Cloud 9", "Process payments with Cloud 9",
                                                                        "/images/integrations/cloud9.png", typeof(Cloud9VirtualTerminalConfig), typeof(Cloud9VirtualTerminalService)); }

    public Cloud9VirtualTerminalService(Cloud9VirtualTerminalConfig config)
    {
        this.config = config;
    }

    public string Url(string transactionId, decimal amount)
    {
        // A missing credential or domain yields an empty string rather than an unsigned link.
        if (config.GMID == "" || config.GMPW == "" || config.GTID == "" || config.VirtualTerminalDomain == "")
            return "";

        // SHA-256 of the merchant ID as 64 uppercase hex characters, which is sent as WebGMID.
        var chasePartnerId = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(config.GMID))).ToUpper();
        // The same string is both hashed into the seed and sent as SeedTime, so the two must match
        // exactly.
        var seedTime = DateTime.UtcNow.ToString("dd-MM-yyyy:HH:mm:ss:000");
        string msg = $"{transactionId.ToString()}:{chasePartnerId}:{config.GTID}:{seedTime}:{config.GMPW}";
        // The order of fields in msg matters: transaction, partner ID, terminal ID, time and
        // password are joined by colons and hashed. The password therefore travels only inside the
        // seed.
        var seed = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(msg))).ToUpper();
        // The amount is sent in cents with no separator: 12.5 formats as "12.50" and is sent as
        // "1250". "F" is formatted with the invariant culture, so the separator is always ".".
        var formattedAmount = amount.ToString("F", CultureInfo.InvariantCulture).Replace(".", "");

        var queryParams = new List<string>
        {
            "TransType=Sale",
            "MainAmt=" + formattedAmount,
            "WebGMID=" + chasePartnerId,
            "SeedTime=" + seedTime,
            "InvoiceNum=" + transactionId,
            "Seed=" + seed,
            "GTID=" + config.GTID,
            "CallbackVersion=2.0"
        };

        // Trailing slashes on the domain are trimmed, so /VPayment never follows a second slash.
        return config.VirtualTerminalDomain.TrimEnd('/') + "/VPayment" + "?" + string.Join('&', queryParams);
    }

    public string ProcessorId() => "cloud9";
}
