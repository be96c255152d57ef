using System;
using System.Collections.Concurrent;
using System.Threading;

namespace CalvaTra.Core.Lib.Dictionaries
{
    /// <summary>
    /// A concurrent dictionary whose value factory runs at most once per key, even when several
    /// threads ask for the same missing key at once; the others wait for its value.
    /// </summary>
    public class LazyConcurrentDictionary<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, Lazy<TValue>> dictionary = new ConcurrentDictionary<TKey, Lazy<TValue>>();

        public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory)
        {
            var lazy = dictionary.GetOrAdd(key, k => new Lazy<TValue>(() => valueFactory(k), LazyThreadSafetyMode.ExecutionAndPublication));
            return lazy.Value;
        }

        /// <summary>
        /// True when the key was there.
        /// </summary>
        public bool TryRemove(TKey key)
        {
            return dictionary.TryRemove(key, out _);
        }

        /// <summary>
        /// True when there was anything to remove.
        /// </summary>
        public bool Clear()
        {
            var hadValues = !dictionary.IsEmpty;
            dictionary.Clear();
            return hadValues;
        }
    }
}
