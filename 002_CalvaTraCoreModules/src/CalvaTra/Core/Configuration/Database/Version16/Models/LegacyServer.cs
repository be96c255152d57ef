/*
 * Stored settings for a legacy server process: file names, port, HTTP URL, install directory,
 * executable, shutdown timeout and startup mode, each with a default for new records.
 */
using System.ComponentModel;
using CalvaTra.DataModels;
using CalvaTra.Core.Lib;
using System.Runtime.InteropServices;

namespace CalvaTra.Core.Configuration.Database.Version16.Models;

public class LegacyServer : BaseNamedModel
{
    public string Id { get; set; }

    public int Number { get; set; }

    [DisplayName("FMT")]
    public string Fmt { get; set; } = "solmeren.fmt";

    [DisplayName("PAR")]
    public string Par { get; set; } = "ABCWIN.PAR";

    [DisplayName("DLL")]
    public string Dll { get; set; } = "abcdll.dll";

    [DisplayName("Legacy Client Port")]
    public int Port { get; set; } = 3996;

    /// <summary>
    /// The default path depends on the operating system the object is created on.
    /// </summary>
    public string Directory { get; set; } = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "C:\\SOLMEREN Software\\Server" : "/solmeren/legacy-server";

    [DisplayName("HTTP Client URL")]
    public string Url { get; set; } = "http://localhost:3998";

    public string Application { get; set; } = "cserve.exe";

    [DisplayName("Shutdown Timeout")]
    public int ShutdownTimeout { get; set; } = 5000;

    /// <summary>
    /// Kept as the enum member's name text, not as the enum.
    /// </summary>
    public string Startup { get; set; } = LegacyServerStartup.Automatic.ToString();
}
