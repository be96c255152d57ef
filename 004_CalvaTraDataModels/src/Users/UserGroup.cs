/*
 * User access records: a group lists member and policy strings, an authorization lists one user's
 * policies, and a credential keeps a password and its allowed company numbers as one string.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalvaTra.DataModels.Users
{
    public class UserGroup
    {
        public string? Id { get; set; }
        public string[]? Members { get; set; }
        public string[]? Policies { get; set; }
    }

    public class UserAuthorization : BaseModel
    {
        /// <summary>
        /// NotMapped keeps Id out of the database mapping, so this key exists only in memory.
        /// </summary>
        [NotMapped]
        public string? Id { get; set; }
        public string UserId { get; set; }
        public string[]? Policies { get; set; }
    }

    public class UserCredential
    {
        public string? Id { get; set; }
        public string? Password { get; set; }
        public string? AllowedCompanyNumbers { get; set; }
    }
}
