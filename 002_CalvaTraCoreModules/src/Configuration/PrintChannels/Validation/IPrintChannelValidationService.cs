/*
 * Validates print channels with a PrintChannelValidationContext and adds no members to the generic
 * validator service.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels.Validation
{
    public interface IPrintChannelValidationService : IValidatorService<PrintChannel, PrintChannelValidationContext>
    {
    }
}
