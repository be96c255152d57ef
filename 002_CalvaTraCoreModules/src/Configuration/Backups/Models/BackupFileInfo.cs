/*
 * Describes one backup file by size, creation time and name; Name starts as an empty string rather
 * than null.
 */
using System;

namespace CalvaTra.Core.Modules.Configuration.Backups.Models
{
    public class BackupFileInfo
    {
        public long Size { get; set; }
        public DateTime Created { get; set; }
        public string Name { get; set; } = string.Empty;
    }
}
