/*
 * Validation context type for print channels, adding nothing to ValidationContext.
 */
using CalvaTra.API.Validation;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels.Validation
{
    public class PrintChannelValidationContext : ValidationContext
    {
    }
}
