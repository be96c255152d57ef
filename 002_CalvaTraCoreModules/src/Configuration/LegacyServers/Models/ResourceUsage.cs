using System;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.Models
{
    /// <summary>
    /// One sample of a legacy server process: a CPU percentage, or a memory size in bytes.
    /// </summary>
    public class ResourceUsage
    {
        public DateTime Date { get; set; }
        public double Value { get; set; }
    }
}
