/*
 * Resolves a stored redirect by id, then either returns it as JSON or signs its user in and sends
 * the browser on. Requests fail with 400, 404 or 401 when the id is blank, the redirect is missing
 * or its username matches no user. A redirect carrying Data gets a JSON body with a JWT issued for
 * its user and company. Without Data, the request's cookie sign-in is switched to the redirect's
 * user, the company id cookie is appended and the browser is sent to the stored Url.
 */
using System;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.Companies.Services;
using CalvaTra.DataModels;
using CalvaTra.WebServer.Data.Models.AuthedRequests;
using CalvaTra.WebServer.Lib.Extensions;
using CalvaTra.WebServer.Modules.Configuration.LegacyServers.Services;
using CalvaTra.WebServer.Modules.Users.Authentication;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace CalvaTra.WebServer.Pages
{
    public class AuthedRedirectsModel : PageModel
    {
        AuthedRedirectsService redirectsService;
        SignInManager<User> signInManager;
        UserManager<User> userManager;
        JwtService jwtService;
        CompaniesService companiesService;

        public AuthedRedirectsModel(AuthedRedirectsService redirectsService, SignInManager<User> signInManager, UserManager<User> userManager, JwtService jwtService, CompaniesService companiesService)
        {
            this.redirectsService = redirectsService;
            this.signInManager = signInManager;
            this.userManager = userManager;
            this.jwtService = jwtService;
            this.companiesService = companiesService;
        }

        /// <summary>
        /// On each error path the page is rendered with the status code set and a model error
        /// recorded, instead of redirecting.
        /// </summary>
        public async Task<IActionResult> OnGetAsync(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                Response.StatusCode = 400;
                ModelState.AddModelError("token", "A token is required.");
                return Page();
            }

            var redirect = redirectsService.GetById(id);
            if (redirect == null)
            {
                Response.StatusCode = 404;
                ModelState.AddModelError("id", "Could not find the specified redirect.");
                return Page();
            }

            var redirectUser = await userManager.FindByNameAsync(redirect.Username);
            if (redirectUser == null)
            {
                ModelState.AddModelError("user", "Invalid credentials for this redirect.");
                Response.StatusCode = 401;
                return Page();
            }

            if (redirect.Data != null)
            {
                var resp = new DataResponse
                {
                    Url = redirect.Url,
                    Data = redirect.Data,
                    CompanyId = redirect.CompanyId
                };
                // The ?. leaves CompanyName null when the lookup returns null.
                resp.CompanyName = (await companiesService.GetByIdAsync(redirect.CompanyId, true))?.Name;
                // The token is issued for the redirect's user and company, not for whoever is
                // signed in on this request.
                resp.Token = await jwtService.IssueAsync(redirectUser, redirect.CompanyId);
                return new JsonResult(resp);
            }
            else
            {
                // True only when someone is already signed in under a different username, compared
                // ignoring case.
                var logInAsUser = signInManager.IsSignedIn(User) && !string.Equals(userManager.GetUserName(User), redirect.Username, StringComparison.OrdinalIgnoreCase);

                if (logInAsUser)
                {
                    await signInManager.SignOutAsync();
                    // The current sign-in is dropped and the browser comes back to this handler
                    // with the clone's id. On that pass nobody is signed in, so the redirect's
                    // user gets signed in below.
                    redirect = redirectsService.Clone(redirect);
                    return Redirect("/authedredirects/" + redirect.Id);
                }

                if (!signInManager.IsSignedIn(User))
                {
                    await signInManager.SignInAsync(redirectUser, false);

                    // SignInAsync does not properly create security stamp claims. 
                    // It's not clear which stamps are properly used where, but, hopefully, it's better to have both types than neither.
                    await signInManager.RefreshSignInAsync(redirectUser);
                }

                Response.AppendCompanyIdCookie(redirect.CompanyId);

                return Redirect(redirect.Url);
            }
        }

        /// <summary>
        /// JSON body returned for redirects that carry Data.
        /// </summary>
        private class DataResponse
        {
            public string Url { get; set; }
            public string Token { get; set; }
            public string CompanyId { get; set; }
            public string CompanyName { get; set; }
            public object Data { get; set; }
        }
    }
}
