/*
 * Registers a user through ASP.NET Core Identity and gives the first account system admin rights.
 * After a successful create it may add the SystemAdmin claim and a second account named "PASS". It
 * then sends a welcome email with an email confirmation link when both an email address and a
 * session base path are present. A failed create returns its IdentityResult with a null user and
 * skips all of this.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Lib.Extensions;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Core.Modules.Configuration.Users.Services
{
    public class RegistrationService
    {
        private readonly UserManager<User> userManager;
        private readonly IAccountEmailSender emailSender;
        private readonly IABCSession session;
        private readonly ILogger<RegistrationService> logger;


        public RegistrationService(UserManager<User> userManager, IAccountEmailSender emailSender, IABCSession session, ILogger<RegistrationService> logger)
        {
            this.userManager = userManager;
            this.emailSender = emailSender;
            this.session = session;
            this.logger = logger;
        }

        public async Task<(IdentityResult result, User user)> RegisterNewUser(string username, string email,
            string password)
        {
            var user = new User { UserName = username, Email = email };
            var result = await this.userManager.CreateAsync(user, password);
            if (!result.Succeeded)
            {
                return (result, null);
            }
            
            logger.LogInformation("User: {Username} successfully registered", username);

            // The count includes the user just created, so it is below 2 only on the first
            // registration; the second sign-up, for example, sees at least 2.
            if (await this.userManager.Users.CountAsync() < 2)
            {
                await this.userManager.AddClaimAsync(user, new Claim("SystemAdmin", "true"));
                var passUser = new User { UserName = "PASS" };
                // The PASS account gets a password made from a new GUID plus a fixed suffix. If
                // its creation fails, it gets no claim, and the first user keeps its claim.
                var otherSystemUser = await this.userManager.CreateAsync(passUser, Guid.NewGuid() + "Unknown123");
                if (otherSystemUser.Succeeded)
                {
                    await this.userManager.AddClaimAsync(passUser, new Claim("SystemAdmin", "true"));
                }
                
            }
            // A blank email or a null BasePath skips the email, but the user is still returned as
            // registered.
            if (!email.IsNullOrWhitespace() && session.BasePath!=null)
            {
                var userId = await userManager.GetUserIdAsync(user);
                var usrname = await userManager.GetUserNameAsync(user);
                var eml = await userManager.GetEmailAsync(user);
                var code = await userManager.GenerateEmailConfirmationTokenAsync(user);
                // The token is URL encoded before it is inserted into the query string.
                var callbackUrl = $"{session.BasePath}/profile/confirm-email?userId={userId}&code={Uri.EscapeDataString(code)}";
                await emailSender.SendWelcomeAsync(new AccountTemplateData(){CallbackUrl = callbackUrl, Email=eml, Username = usrname});
                
            }

            return (result, user);
        }
    }
}
