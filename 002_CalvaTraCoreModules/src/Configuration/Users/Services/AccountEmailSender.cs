/*
 * Sends account emails through SendGrid, reading every setting from configuration under
 * "Authentication:SendGrid" and "Authentication:SendGrid:Account". Confirmation, password reset
 * and welcome mails each look up their template id and share SendAccountEmailAsync, which uses the
 * account sender address. SendEmailAsync sends a plain message from the general sender address
 * instead. Each send builds a new SendGridClient from the API key and the optional Host setting.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using SendGrid;
using SendGrid.Helpers.Mail;

namespace CalvaTra.Core.Modules.Configuration.Users.Services
{
    public class AccountEmailSender : IAccountEmailSender
    {
        private readonly IConfiguration configuration;
        
        public AccountEmailSender(IConfiguration configuration)
        {
            this.configuration = configuration;
            
        }
       
        
        public Task SendAccountConfirmationAsync(AccountTemplateData templateData)
        {
            // Reads Authentication:SendGrid:Account:ConfirmTemplateId and throws ArgumentException
            // when it is absent or null, before any client is created.
            var templateId = GetAuthString("SendGrid:Account", "ConfirmTemplateId", true);
            return SendAccountEmailAsync(templateId, templateData);
        }

        public Task SendEmailAsync(string email, string subject, string message)
        {
            var sender = new SendGridClient(GetAuthString("SendGrid","ApiKey", true), GetAuthString("SendGrid", "Host"));
            var from = new EmailAddress(GetAuthString("SendGrid", "FromEmail", true), GetAuthString("SendGrid", "FromName", true));
            var to = new EmailAddress(email);
           
            var plainTextContent = message;
            // The HTML part is the message inside one paragraph element; the plain text part is
            // the message as given.
            var htmlContent = "<p>" + message + "</p>";
            var msg = MailHelper.CreateSingleEmail(from, to, subject, plainTextContent, htmlContent);
            
            return sender.SendEmailAsync(msg);
        }

        public Task SendPasswordResetAsync(AccountTemplateData templateData)
        {
            var templateId = GetAuthString("SendGrid:Account", "PasswordResetTemplateId", true);
            return SendAccountEmailAsync(templateId, templateData);
        }

        public Task SendWelcomeAsync(AccountTemplateData templateData)
        {
            var templateId = GetAuthString("SendGrid:Account", "WelcomeTemplateId", true);
            return SendAccountEmailAsync(templateId, templateData);
        }
                     
        private Task SendAccountEmailAsync(string templateId, AccountTemplateData templateData)
        {
            var sender = new SendGridClient(GetAuthString("SendGrid","ApiKey", true), GetAuthString("SendGrid", "Host"));
            var from = new EmailAddress(GetAuthString("SendGrid:Account", "FromEmail", true), GetAuthString("SendGrid:Account", "FromName", true));
            var to = new EmailAddress(templateData.Email);
            // templateData is passed as the dynamic template data, and its Email property is also
            // the recipient address.
            var msg = MailHelper.CreateSingleTemplateEmail(from, to, templateId, templateData);
            
            return sender.SendEmailAsync(msg);
        }
        
        private string GetAuthString(string company, string key, bool throwOnNull=false)
        {
            // The section name is prefixed, so ("SendGrid:Account", "FromName") reads the child
            // FromName of Authentication:SendGrid:Account. Only direct children are read. A
            // missing key and a key with a null value are treated alike: they throw when
            // throwOnNull is set and return null otherwise.
            company = "Authentication:" + company;
            var result = configuration.GetSection(company).GetChildren().ToDictionary(section => section.Key,
                section => section.Value);

            if (result.TryGetValue(key, out var keyValue))
            {
                if (keyValue is not null)
                {
                    return keyValue;
                }
            }

            if (throwOnNull)
            {
                throw new ArgumentException(company + ":" + key + " was not found!");
            }

            return null;
        }
    }

    /// <summary>
    /// Model passed to SendGrid templates; the JsonProperty names are the keys the template sees
    /// when this object is serialized.
    /// </summary>
    public class AccountTemplateData
    {
        [JsonProperty("email")]
        public string? Email { get; set; }
        
        [JsonProperty("changedByAdmin")]
        public bool ChangedByAdmin { get; set; }
        
        [JsonProperty("callbackUrl")]
        public string? CallbackUrl { get; set; }
        
        [JsonProperty("username")]
        public string? Username { get; set; }
    }
}
