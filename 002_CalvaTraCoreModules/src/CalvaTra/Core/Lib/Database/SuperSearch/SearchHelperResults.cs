/*
 * Holds SQL text and its parameter values, both starting empty rather than null.
 */
namespace CalvaTra.Core.Lib.Database.SuperSearch
{
    public class SearchHelperResults
    {
        public string Sql { get; set; } = string.Empty;
        public object[] Parameters { get; set; } = System.Array.Empty<object>();
    }
}
