using System;
using System.IO;
using System.Linq;

namespace CalvaTra.Core.Modules.Configuration.SystemConfig
{
    /// <summary>
    /// Facts about the machine the server runs on.
    /// </summary>
    public class SystemConfigService
    {
        /// <summary>
        /// Whether PostgreSQL's psql can be started by name, that is, whether a folder of the PATH
        /// holds it; backups and restores run the PostgreSQL tools that way.
        /// </summary>
        public bool PostgresPathContainsPsql()
        {
            var name = OperatingSystem.IsWindows() ? "psql.exe" : "psql";
            var path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;

            return path.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries)
                .Any(folder => File.Exists(Path.Combine(folder, name)));
        }
    }
}
