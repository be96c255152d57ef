/*
 * Sends account emails: one raw HTML message by address and subject, and three template-driven
 * messages built from AccountTemplateData.
 */
using JetBrains.Annotations;

namespace CalvaTra.Core.Modules.Configuration.Users.Services;

[PublicAPI]
public interface IAccountEmailSender
{
    Task SendEmailAsync(string email, string subject, string htmlMessage);

    Task SendAccountConfirmationAsync(AccountTemplateData templateData);

    Task SendWelcomeAsync(AccountTemplateData templateData);

    Task SendPasswordResetAsync(AccountTemplateData templateData);
}
