// Stand-in for the StrawberryShake client runtime (StrawberryShake.Core), which no package source
// serves: the list comparison of the generated result types.
namespace StrawberryShake.Internal
{
    public static class ComparisonHelper
    {
        /// <summary>
        /// Equal when both are null, or both hold equal items in the same order.
        /// </summary>
        public static bool SequenceEqual<T>(IEnumerable<T>? first, IEnumerable<T>? second)
        {
            if (first is null || second is null)
            {
                return first is null && second is null;
            }

            return first.SequenceEqual(second);
        }
    }
}
