using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Configuration.Session;
using Microsoft.AspNetCore.Identity;
using Microsoft.IdentityModel.Tokens;

namespace CalvaTra.WebServer.Modules.Users.Authentication
{
    /// <summary>
    /// Issues the bearer tokens API callers sign in with: the user's id, name and stored claims,
    /// signed with the "Jwt:Key" setting, valid for "Jwt:Hours" hours.
    /// </summary>
    public class JwtService
    {
        private readonly UserManager<User> userManager;
        private readonly IConfiguration configuration;

        public JwtService(UserManager<User> userManager, IConfiguration configuration)
        {
            this.userManager = userManager;
            this.configuration = configuration;
        }

        public static SymmetricSecurityKey SigningKey(IConfiguration configuration) =>
            new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuration["Jwt:Key"]));

        public async Task<string> IssueAsync(string username)
        {
            return await IssueAsync(await userManager.FindByNameAsync(username), null);
        }

        /// <summary>
        /// A company id binds the token to that company: it is the session's company for requests
        /// that name none.
        /// </summary>
        public async Task<string> IssueAsync(User user, string companyId)
        {
            var claims = new List<Claim>
            {
                new Claim(ClaimTypes.NameIdentifier, user.Id),
                new Claim(ClaimTypes.Name, user.UserName)
            };
            claims.AddRange(await userManager.GetClaimsAsync(user));
            if (companyId != null)
            {
                claims.Add(new Claim(ABCSession.CompanyIdCookie, companyId));
            }

            var token = new JwtSecurityToken(
                configuration["Jwt:Issuer"],
                configuration["Jwt:Audience"],
                claims,
                expires: DateTime.UtcNow.AddHours(configuration.GetValue("Jwt:Hours", 12)),
                signingCredentials: new SigningCredentials(SigningKey(configuration), SecurityAlgorithms.HmacSha256));
            return new JwtSecurityTokenHandler().WriteToken(token);
        }
    }
}
