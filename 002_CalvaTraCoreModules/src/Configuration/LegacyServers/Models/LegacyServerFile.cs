using System;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.Models
{
    /// <summary>
    /// A file in a legacy server's install folder, or an update waiting for it.
    /// </summary>
    public class LegacyServerFile
    {
        public string Name { get; set; }
        public long Size { get; set; }
        public DateTime Modified { get; set; }
    }
}
