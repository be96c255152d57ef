using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Configuration.Database.ApplicationModels;

namespace CalvaTra.Core.Modules.Configuration.Devices.Models
{
    /// <summary>
    /// Holds the validation outcome; Data is set only when the device is valid.
    /// </summary>
    public class DeviceValidateResult : ValidateResult<Device, DeviceResult>
    {
    }
}
