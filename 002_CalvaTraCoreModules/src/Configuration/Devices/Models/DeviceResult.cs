using CalvaTra.API.Lib.ActionResults;
using CalvaTra.API.Validation;
using CalvaTra.Core.Configuration.Database.ApplicationModels;

namespace CalvaTra.Core.Modules.Configuration.Devices.Models
{
    /// <summary>
    /// Pairs a device with its NEW or EXISTING state.
    /// </summary>
    public class DeviceResult : GetResult<Device, ValidationContext>
    {
    }
}
