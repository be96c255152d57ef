/*
 * Static callbacks, null until set, for handling SMS status updates and received messages.
 */
using System;
using System.Threading.Tasks;

using CalvaTra.API.SMS.Models;

namespace CalvaTra.Integrations.SMS.Twilio
{
    public static class TwilioInstance
    {
        public static Func<SMSStatusUpdate, string, Task>? UpdateCallback;
        public static Func<SMSMessage, string, Task>? ReceivedCallback;
    }
}
