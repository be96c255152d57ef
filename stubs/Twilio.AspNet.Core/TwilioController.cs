// Stand-in for the Twilio.AspNet.Core package, which no package source serves for this framework:
// the base class of controllers that answer Twilio's webhooks.
using Microsoft.AspNetCore.Mvc;

namespace Twilio.AspNet.Core
{
    public class TwilioController : ControllerBase
    {
    }
}
