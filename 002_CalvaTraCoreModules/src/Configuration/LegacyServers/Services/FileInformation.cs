using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Models;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.Services
{
    public static class FileInformation
    {
        /// <summary>
        /// Updates are the files put in the "updates" folder of the install folder that are not
        /// installed yet or are newer than the installed file of the same name.
        /// </summary>
        public static List<LegacyServerFile> GetAvailableUpdates(string directory)
        {
            var updates = new DirectoryInfo(Path.Combine(directory ?? string.Empty, "updates"));
            if (!updates.Exists)
            {
                return new List<LegacyServerFile>();
            }

            return updates.GetFiles()
                .Where(update =>
                {
                    var installed = new FileInfo(Path.Combine(directory, update.Name));
                    return !installed.Exists || installed.LastWriteTimeUtc < update.LastWriteTimeUtc;
                })
                .Select(update => new LegacyServerFile { Name = update.Name, Size = update.Length, Modified = update.LastWriteTime })
                .ToList();
        }
    }
}
