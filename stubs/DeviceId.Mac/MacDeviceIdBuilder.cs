// Stand-in for the DeviceId.Mac package, which no package source serves: the macOS components of a
// device id, read with the system's own tools.
using DeviceId.CommandExecutors;
using DeviceId.Components;

namespace DeviceId
{
    /// <summary>
    /// Adds components to the device id only when it is built on macOS.
    /// </summary>
    public class MacDeviceIdBuilder
    {
        private readonly DeviceIdBuilder _baseBuilder;

        public MacDeviceIdBuilder(DeviceIdBuilder baseBuilder)
        {
            _baseBuilder = baseBuilder ?? throw new ArgumentNullException(nameof(baseBuilder));
        }

        public MacDeviceIdBuilder AddComponent(string name, IDeviceIdComponent component)
        {
            _baseBuilder.AddComponent(name, component);
            return this;
        }
    }

    public static class MacDeviceIdBuilderExtensions
    {
        public static DeviceIdBuilder OnMac(this DeviceIdBuilder builder, Action<MacDeviceIdBuilder> macBuilderConfiguration)
        {
            if (OperatingSystem.IsMacOS() && macBuilderConfiguration is not null)
            {
                macBuilderConfiguration(new MacDeviceIdBuilder(builder));
            }

            return builder;
        }

        public static MacDeviceIdBuilder AddSystemDriveSerialNumber(this MacDeviceIdBuilder builder)
            => builder.AddComponent("SystemDriveSerialNumber", new CommandComponent(
                "system_profiler SPSerialATADataType SPNVMeDataType | sed -En 's/.*Serial Number: ([[:alnum:]]+).*/\\1/p' | head -n 1",
                CommandExecutor.Bash));

        public static MacDeviceIdBuilder AddPlatformSerialNumber(this MacDeviceIdBuilder builder)
            => builder.AddComponent("PlatformSerialNumber", new CommandComponent(
                "ioreg -l | sed -En 's/.*\"IOPlatformSerialNumber\" = \"([^\"]*)\".*/\\1/p' | head -n 1",
                CommandExecutor.Bash));
    }
}
