/*
 * Treats a username as legacy when it is "PASS" in any letter case, or an integer from 0 to 99.
 */
namespace CalvaTra.Core.Modules.Configuration.Users;

public static class SOLMERENUserHelpers
{
    public static bool IsLegacyUser(string username)
    {
        return username.ToUpper() == "PASS" || (int.TryParse(username, out int userId) && userId >= 0 && userId <= 99);
    }
}
