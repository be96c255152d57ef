using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Configuration.Database.ApplicationModels;

namespace CalvaTra.Core.Modules.Configuration.Devices.Models
{
    public class DeviceSaveResult : SaveResult<Device, DeviceResult>
    {
        /// <summary>
        /// Copies data, result and validation; Data is null when validation failed.
        /// </summary>
        public static DeviceSaveResult FromValidateResult(DeviceValidateResult validateResult)
        {
            return new DeviceSaveResult
            {
                Data = validateResult.Data,
                Result = validateResult.Result,
                Validation = validateResult.Validation
            };
        }
    }
}
