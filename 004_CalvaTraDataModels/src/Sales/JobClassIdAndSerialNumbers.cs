/*
 * Pairs a job class id with lot and serial number arrays, which start empty rather than null and
 * serialize as lot_numbers and serial_numbers.
 */
using System;
using System.Text.Json.Serialization;

namespace CalvaTra.DataModels.Sales
{
    public class JobClassIdAndSerialNumbers
    {
        public string? JobClassId { get; set; }
        [JsonPropertyName("lot_numbers")]
        public string[] LotNumbers { get; set; } = Array.Empty<string>();
        [JsonPropertyName("serial_numbers")]
        public string[] SerialNumbers { get; set; } = Array.Empty<string>();
    }
}
