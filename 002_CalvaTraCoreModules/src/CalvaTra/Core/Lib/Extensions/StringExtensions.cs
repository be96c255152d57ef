using System.Text;
using System.Text.RegularExpressions;

namespace CalvaTra.Core.Lib.Extensions
{
    public static class StringExtensions
    {
        private static readonly Regex MigrationTimestamp = new(@"^\d{14}_");

        public static bool IsNullOrWhitespace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Lower case words joined by underscores: "Live Server" and "LiveServer" both give
        /// "live_server", "HTMLPage" gives "html_page".
        /// </summary>
        public static string ToSnakeCase(this string value)
        {
            if (value == null)
                return null;

            var result = new StringBuilder(value.Length + 8);
            for (var i = 0; i < value.Length; i++)
            {
                var c = value[i];
                if (char.IsWhiteSpace(c) || c == '-' || c == '_')
                {
                    if (result.Length > 0 && result[^1] != '_')
                        result.Append('_');
                    continue;
                }

                if (char.IsUpper(c) && result.Length > 0 && result[^1] != '_')
                {
                    var previous = value[i - 1];
                    var nextIsLower = i + 1 < value.Length && char.IsLower(value[i + 1]);
                    if (char.IsLower(previous) || char.IsDigit(previous) || (char.IsUpper(previous) && nextIsLower))
                        result.Append('_');
                }

                result.Append(char.ToLowerInvariant(c));
            }

            return result.ToString().TrimEnd('_');
        }

        /// <summary>
        /// The readable name of a migration id: the timestamp is dropped and underscores become
        /// spaces, so "20200204171449_Add_Notes_To_Rentals" gives "Add Notes To Rentals".
        /// </summary>
        public static string PrettifyMigrationName(this string migrationId)
        {
            if (migrationId == null)
                return null;

            return MigrationTimestamp.Replace(migrationId, "").Replace('_', ' ').Trim();
        }

        /// <summary>
        /// The policy id of a report; a custom report is told apart from the standard report of
        /// the same id by a "custom." prefix.
        /// </summary>
        public static string CustomizeReportId(this string reportId, bool isCustom)
        {
            return isCustom ? "custom." + reportId : reportId;
        }
    }
}
