/*
 * Validation outcome for a print channel, typed on the shared ValidateResult base.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels.Models
{
    public class PrintChannelValidateResult : ValidateResult<PrintChannel, PrintChannelResult>
    {
    }
}
