/*
 * Copies users from a company's legacy credential table into ASP.NET Core Identity, binding each
 * to a legacy server number and granting company claims. UpsertPasswordFromLegacyUser handles one
 * username: it resets or creates the Identity user with the legacy password or a generated one,
 * blanks the stored legacy password, and ensures a claim for the company. ImportAllUsersAsync
 * walks the credential rows, patches blank or weak passwords first, retries a failed upsert with a
 * strengthened password, then syncs Associate claims across the server's companies. Per-user
 * failures are collected, logged and returned as newline-joined text instead of being thrown.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.Companies.Repositories;
using CalvaTra.DataModels.Users;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Configuration.Users.Services
{
    public class LegacyUsersImportService
    {
        private readonly UserManager<User> userManager;
        private readonly ICompanyDbContextFactory factory;
        private readonly ICompanyRepository companyRepository;
        private readonly ILogger<LegacyUsersImportService> logger;

        public LegacyUsersImportService(UserManager<User> userManager, ICompanyDbContextFactory factory, ICompanyRepository companyRepository, ILogger<LegacyUsersImportService> logger)
        {
            this.userManager = userManager;
            this.factory = factory;
            this.companyRepository = companyRepository;
            this.logger = logger;
        }
        public async Task<User> UpsertPasswordFromLegacyUser(string username, int requestingServer, string companyId, bool guaranteePasswordStrength = false)
        {
            User webUser = await userManager.FindByNameAsync(username);
            CompanyDbContext companyDb = factory.CreateDbContextFromCompanyId(companyId);
            UserCredential userWithPass = await companyDb.UserCredential.FindAsync(username);
            // The credential row keyed by username must exist, since its Password is read before
            // any Identity change.
            string password = userWithPass.Password;

            // The flag defers the exception to the end, so a legacy user with a stored password is
            // still created or updated, has the stored password cleared and gets its claim.
            bool notifyPasswordIgnored = false;

            if (SOLMERENUserHelpers.IsLegacyUser(username))
            {
                if (!string.IsNullOrWhiteSpace(password))
                    notifyPasswordIgnored = true;
                password = "SOLMERENLegacyUser@" + Guid.NewGuid().ToString();
            }
            else if (guaranteePasswordStrength)
            {
                // For example "abc" becomes "abc" + GUID + "@SOLMEREN", adding digits, hyphens and
                // '@' towards Identity's complexity rules; the result is not stored anywhere, so
                // the old password stops working.
                password = password + Guid.NewGuid().ToString() + "@SOLMEREN";
            }

            // An existing user with a blank password is left untouched here; only the claim step
            // below applies to it.
            if (webUser != null && !string.IsNullOrWhiteSpace(password))
            {
                // The ownership check runs before the reset, so a user owned by another server is
                // never changed.
                if (requestingServer != webUser.OwnedByLegacyServer)
                    throw new OwnedByAnotherServerException("The username " + webUser.UserName + " is owned by a different legacy server. Password was not updated.");

                // A reset token lets the password be replaced without knowing the current one.
                string token = await userManager.GeneratePasswordResetTokenAsync(webUser);
                IdentityResult resetResult = await userManager.ResetPasswordAsync(webUser, token, password);
                if (!resetResult.Succeeded)
                    throw new AggregateException("Failed to update web username " + webUser.UserName + "!", GetErrors(resetResult.Errors));
            }

            if (webUser == null)
            {
                User user = new User { UserName = username, OwnedByLegacyServer = requestingServer };
                IdentityResult createResult = await userManager.CreateAsync(user, password);
                if (!createResult.Succeeded)
                    throw new AggregateException("Failed to add new web username " + user.UserName + "!", GetErrors(createResult.Errors));
            }

            // The legacy password is blanked only after Identity succeeded; any earlier exception
            // leaves it in place for a retry.
            userWithPass.Password = String.Empty;
            await companyDb.SaveChangesAsync();

            // Reloaded because on creation webUser is still null and the created instance is local
            // to the block above.
            webUser = await userManager.FindByNameAsync(username);

            IList<Claim> allClaims = await userManager.GetClaimsAsync(webUser);
            // A SystemAdmin claim with any value counts as access, so no Associate claim is added
            // for it.
            Claim ownershipClaim = allClaims.FirstOrDefault(c => (c.Value == companyId && (c.Type == "Associate" || c.Type == "CompanyAdmin")) || c.Type == "SystemAdmin");
            if (ownershipClaim == null)
                await userManager.AddClaimAsync(webUser, new Claim("Associate", companyId));

            if (notifyPasswordIgnored)
                throw new ApplicationException("User " + username + " has a password set. You may not set a password on a legacy user.");

            return webUser;
        }
        public async Task<string> ImportAllUsersAsync(int requestingServer, string companyId)
        {
            List<string> errors = new List<string>();

            CompanyDbContext companyDb = factory.CreateDbContextFromCompanyId(companyId);

            List<UserCredential> usersImportList = await companyDb.UserCredential.ToListAsync();

            // Rows whose Id ends with '|' are not imported.
            foreach (UserCredential legacyUser in usersImportList.Where(u => !u.Id.EndsWith('|')))
            {
                // legacy users get a generated password, so their stored passwords are not checked here
                if (!SOLMERENUserHelpers.IsLegacyUser(legacyUser.Id))
                {
                    if (string.IsNullOrWhiteSpace(legacyUser.Password))
                    {
                        // The generated password is saved to the legacy row so the upsert reads
                        // it, then the upsert blanks the row again.
                        legacyUser.Password = "GeneratedOnImport-" + Guid.NewGuid().ToString();
                        // Password is required during user creation. We store that password here if actual password is blank
                        // Like this, after the import, blank passes remains disabled
                        await companyDb.SaveChangesAsync();
                    }
                    else if (legacyUser.Password.Length < 6 || !legacyUser.Password.Any(char.IsDigit))
                    {
                        // For example "abcde" becomes "abcdeImported2" and "password" becomes
                        // "passwordImported2"; the change is saved before the upsert reads the
                        // row.
                        legacyUser.Password += "Imported2";
                        await companyDb.SaveChangesAsync();
                        errors.Add($"Warning: Username '{legacyUser.Id}' had an insecure and was appended with 'Imported2'");
                    }
                }

                try
                {
                    User webUser;
                    try
                    {
                        webUser = await UpsertPasswordFromLegacyUser(legacyUser.Id, requestingServer, companyId);
                    }
                    catch (Exception)
                    {
                        // If the first attempt throws, the upsert runs again with a strengthened
                        // password. For a legacy username with a stored password, the first call
                        // completes and then throws, and the retry finds that password already
                        // blank, so it succeeds. A second failure goes to the outer catch.
                        webUser = await UpsertPasswordFromLegacyUser(legacyUser.Id, requestingServer, companyId, true);
                    }

                    IList<Claim> allClaims = await userManager.GetClaimsAsync(webUser);
                    // System admins skip the per-company sync.
                    if (allClaims.FirstOrDefault(c => c.Type == "SystemAdmin") != null)
                        continue;

                    // Iterate over user roles
                    foreach (Company company in await companyRepository.GetCompaniesByLegacyServerNumberAsync(requestingServer))
                    {
                        Claim companyAccess = allClaims.FirstOrDefault(c => c.Value == company.Id && (c.Type == "CompanyAdmin" || c.Type == "Associate"));
                        // A blank AllowedCompanyNumbers allows every company; otherwise it is
                        // space-separated integers, so "3 7" allows companies numbered 3 and 7. A
                        // non-numeric token makes Convert.ToInt32 throw, which ends this user's
                        // sync in the outer catch.
                        bool isAllowed = string.IsNullOrWhiteSpace(legacyUser.AllowedCompanyNumbers) || legacyUser.AllowedCompanyNumbers.Split(' ').Select(n => Convert.ToInt32(n)).ToList().Contains(company.Number);

                        if (companyAccess == null && isAllowed)
                        {
                            if (!(await userManager.AddClaimAsync(webUser, new Claim("Associate", company.Id))).Succeeded)
                                errors.Add("Failed to add " + webUser.UserName + " as an associate to " + company.Name + ".");
                        }
                        // Only the first matching claim for the company is removed.
                        if (companyAccess != null && !isAllowed)
                        {
                            if (!(await userManager.RemoveClaimAsync(webUser, companyAccess)).Succeeded)
                                errors.Add("Failed to remove " + webUser.UserName + " from associate status in " + company.Name + ".");
                        }
                    }
                }
                catch (Exception e)
                {
                    // The message is recorded and the loop moves on to the next user.
                    errors.Add(e.Message);
                }
            }
            // Every collected message, including the password warnings, is logged at Error level.
            errors.ForEach(message => logger.Log(LogLevel.Error, message));

            return String.Join("\n", errors);
        }
        /// <summary>
        /// Turns each Identity error into an exception reading "Code: Description" so it can be
        /// wrapped in the AggregateException above.
        /// </summary>
        private static IEnumerable<Exception> GetErrors(IEnumerable<IdentityError> errors)
        {
            foreach (IdentityError error in errors)
                yield return new Exception(error.Code + ": " + error.Description);
        }
    }
}
