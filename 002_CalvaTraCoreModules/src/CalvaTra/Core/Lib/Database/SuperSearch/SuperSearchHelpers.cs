using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace CalvaTra.Core.Lib.Database.SuperSearch
{
    /// <summary>
    /// The row of a search table: the id of a record and the text its search terms are matched
    /// in.
    /// </summary>
    public class TableFor<TEntity>
    {
        public object Id { get; set; }
        public string Terms { get; set; }
    }

    public static class SuperSearchHelpers
    {
        /// <summary>
        /// Builds the SQL that selects the records of T matching every word of searchBy. Records
        /// with a search table ("search.{table}_search_terms") are matched on its terms; others on
        /// any of their text columns. Each word is passed as a parameter.
        /// </summary>
        public static SearchHelperResults GenerateSearchSql<T>(this DbContext context, string searchBy) where T : class
        {
            var entityType = context.Model.FindEntityType(typeof(T));
            var tableName = entityType.GetTableName();
            var table = Quote(entityType.GetSchema(), tableName);
            var words = (searchBy ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var parameters = words
                .Select(w => (object)$"%{w.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_")}%")
                .ToArray();

            var searchTable = context.Model.GetEntityTypes()
                .FirstOrDefault(e => e.GetSchema() == "search" && e.GetTableName() == $"{tableName}_search_terms");
            string join;
            IEnumerable<string> conditions;
            if (searchTable != null)
            {
                var terms = searchTable.FindProperty(nameof(TableFor<T>.Terms)).GetColumnName();
                join = $" JOIN {Quote("search", searchTable.GetTableName())} AS s ON s.id = t.id";
                conditions = words.Select((_, i) => $"s.\"{terms}\" ILIKE {{{i}}}");
            }
            else
            {
                var columns = entityType.GetProperties()
                    .Where(p => p.ClrType == typeof(string))
                    .Select(p => p.GetColumnName(StoreObjectIdentifier.Table(tableName, entityType.GetSchema())))
                    .Where(c => c != null)
                    .ToList();
                join = string.Empty;
                conditions = words.Select((_, i) => $"({string.Join(" OR ", columns.Select(c => $"t.\"{c}\" ILIKE {{{i}}}"))})");
            }

            var where = words.Length == 0 ? string.Empty : $" WHERE {string.Join(" AND ", conditions)}";
            return new SearchHelperResults
            {
                Sql = $"SELECT t.* FROM {table} AS t{join}{where}",
                Parameters = parameters
            };
        }

        private static string Quote(string schema, string table) =>
            schema == null ? $"\"{table}\"" : $"\"{schema}\".\"{table}\"";
    }
}
