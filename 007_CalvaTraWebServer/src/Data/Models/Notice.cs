/*
 * UI notice with a subject, a message and display classes derived from its type. The
 * three-argument constructor fills in the classes, while the empty one leaves them null for a
 * caller or serializer to set. Effective and Expires are never set here, and IsCloseable defaults
 * to true.
 */
using CalvaTra.DataModels;
using System;

namespace CalvaTra.WebServer.Data.Models
{
    public class Notice : BaseModel
    {
        public Notice()
        { }

        public Notice(NoticeType type, string subject, string message)
        {
            this.Subject = subject;
            this.Message = message;
            this.NoticeType = type;

            // Warning and Error share the same negative styling, and Info and any value not listed
            // fall back to info styling.
            switch(type)
            {
                case NoticeType.Warning:
                case NoticeType.Error:
                    this.IconClasses = "warning";
                    this.MessageClasses = "icon negative close";
                    break;
                case NoticeType.Success:
                    this.IconClasses = "checkmark";
                    this.MessageClasses = "icon positive close";
                    break;
                case NoticeType.Info:
                default:
                    this.IconClasses = "info";
                    this.MessageClasses = "icon info close";
                    break;
            }
        }

        public bool IsCloseable { get; set; } = true;
        public DateTime Effective { get; set; }
        public DateTime Expires { get; set; }

        public string IconClasses { get; set; }

        public string Message { get; set; }

        public string MessageClasses { get; set; }
        
        public NoticeType NoticeType { get; set; }

        public string Subject { get; set; }
    }
}
