// Stand-in for the DeviceId.Linux package, which no package source serves: the Linux components of a
// device id, read from the firmware tables and the block devices of the machine.
using DeviceId.CommandExecutors;
using DeviceId.Components;

namespace DeviceId
{
    /// <summary>
    /// Adds components to the device id only when it is built on Linux.
    /// </summary>
    public class LinuxDeviceIdBuilder
    {
        private readonly DeviceIdBuilder _baseBuilder;

        public LinuxDeviceIdBuilder(DeviceIdBuilder baseBuilder)
        {
            _baseBuilder = baseBuilder ?? throw new ArgumentNullException(nameof(baseBuilder));
        }

        public LinuxDeviceIdBuilder AddComponent(string name, IDeviceIdComponent component)
        {
            _baseBuilder.AddComponent(name, component);
            return this;
        }
    }

    public static class LinuxDeviceIdBuilderExtensions
    {
        public static DeviceIdBuilder OnLinux(this DeviceIdBuilder builder, Action<LinuxDeviceIdBuilder> linuxBuilderConfiguration)
        {
            if (OperatingSystem.IsLinux() && linuxBuilderConfiguration is not null)
            {
                linuxBuilderConfiguration(new LinuxDeviceIdBuilder(builder));
            }

            return builder;
        }

        /// <summary>
        /// The board serial number of the firmware tables (readable by root).
        /// </summary>
        public static LinuxDeviceIdBuilder AddMotherboardSerialNumber(this LinuxDeviceIdBuilder builder)
            => builder.AddComponent("MotherboardSerialNumber", new FileContentsDeviceIdComponent("/sys/class/dmi/id/board_serial", false));

        /// <summary>
        /// The serial number of the disk the root file system is on.
        /// </summary>
        public static LinuxDeviceIdBuilder AddSystemDriveSerialNumber(this LinuxDeviceIdBuilder builder)
            => builder.AddComponent("SystemDriveSerialNumber", new CommandComponent(
                "dev=$(findmnt -no SOURCE /); disk=$(lsblk -ndo PKNAME \"$dev\" 2>/dev/null); lsblk -ndo SERIAL \"/dev/${disk:-${dev#/dev/}}\" 2>/dev/null",
                CommandExecutor.Bash));
    }
}
