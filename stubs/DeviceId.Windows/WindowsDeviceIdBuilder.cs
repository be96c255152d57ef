// Stand-in for the DeviceId.Windows package and its WMI components (DeviceId.Windows.Wmi), which no
// package source serves: the Windows components of a device id, read from WMI through PowerShell.
using System.Diagnostics;

namespace DeviceId
{
    /// <summary>
    /// Adds components to the device id only when it is built on Windows.
    /// </summary>
    public class WindowsDeviceIdBuilder
    {
        private readonly DeviceIdBuilder _baseBuilder;

        public WindowsDeviceIdBuilder(DeviceIdBuilder baseBuilder)
        {
            _baseBuilder = baseBuilder ?? throw new ArgumentNullException(nameof(baseBuilder));
        }

        public WindowsDeviceIdBuilder AddComponent(string name, IDeviceIdComponent component)
        {
            _baseBuilder.AddComponent(name, component);
            return this;
        }
    }

    public static class WindowsDeviceIdBuilderExtensions
    {
        public static DeviceIdBuilder OnWindows(this DeviceIdBuilder builder, Action<WindowsDeviceIdBuilder> windowsBuilderConfiguration)
        {
            if (OperatingSystem.IsWindows() && windowsBuilderConfiguration is not null)
            {
                windowsBuilderConfiguration(new WindowsDeviceIdBuilder(builder));
            }

            return builder;
        }

        public static WindowsDeviceIdBuilder AddProcessorId(this WindowsDeviceIdBuilder builder)
            => builder.AddComponent("ProcessorId", new WmiDeviceIdComponent("(Get-CimInstance Win32_Processor).ProcessorId"));

        public static WindowsDeviceIdBuilder AddMotherboardSerialNumber(this WindowsDeviceIdBuilder builder)
            => builder.AddComponent("MotherboardSerialNumber", new WmiDeviceIdComponent("(Get-CimInstance Win32_BaseBoard).SerialNumber"));

        /// <summary>
        /// The serial number of the disk the Windows drive is on.
        /// </summary>
        public static WindowsDeviceIdBuilder AddSystemDriveSerialNumber(this WindowsDeviceIdBuilder builder)
            => builder.AddComponent("SystemDriveSerialNumber", new WmiDeviceIdComponent(
                "(Get-Partition -DriveLetter $env:SystemDrive[0] | Get-Disk).SerialNumber"));
    }

    /// <summary>
    /// The output of a PowerShell query of WMI, or null when it cannot be read.
    /// </summary>
    internal sealed class WmiDeviceIdComponent : IDeviceIdComponent
    {
        private readonly string _query;

        public WmiDeviceIdComponent(string query)
        {
            _query = query;
        }

        public string GetValue()
        {
            try
            {
                var startInfo = new ProcessStartInfo("powershell.exe")
                {
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                startInfo.ArgumentList.Add("-NoProfile");
                startInfo.ArgumentList.Add("-Command");
                startInfo.ArgumentList.Add(_query);

                using var process = Process.Start(startInfo);
                var output = process?.StandardOutput.ReadToEnd().Trim();
                process?.WaitForExit();
                return string.IsNullOrEmpty(output) ? null : output;
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception or InvalidOperationException)
            {
                return null;
            }
        }
    }
}
