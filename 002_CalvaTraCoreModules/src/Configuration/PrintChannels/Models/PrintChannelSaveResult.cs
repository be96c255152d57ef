/*
 * Save result for a print channel, built by copying a validate result so callers see the same
 * data, original result and validation list after a save attempt.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels.Models
{
    public class PrintChannelSaveResult : SaveResult<PrintChannel, PrintChannelResult>
    {
        public static PrintChannelSaveResult FromValidateResult(PrintChannelValidateResult validateResult)
        {
            return new PrintChannelSaveResult
            {
               Data = validateResult.Data,
               Result = validateResult.Result,
               Validation = validateResult.Validation
            };
        }
    }
}
