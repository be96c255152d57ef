/*
 * Get result for one print channel, carrying the entity and a PrintChannelValidationContext for
 * later validation.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Configuration.PrintChannels.Validation;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels.Models
{
    public class PrintChannelResult : GetResult<PrintChannel, PrintChannelValidationContext>
    {
    }
}
