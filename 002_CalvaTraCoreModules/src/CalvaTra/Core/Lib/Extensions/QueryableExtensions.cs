using System;
using System.Linq;

namespace CalvaTra.Core.Lib.Extensions
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// Applies the step to the query only when the condition holds, e.g.
        /// query.If(untracked, q => q.AsNoTracking()).
        /// </summary>
        public static IQueryable<T> If<T>(this IQueryable<T> query, bool condition, Func<IQueryable<T>, IQueryable<T>> step)
        {
            return condition ? step(query) : query;
        }
    }
}
