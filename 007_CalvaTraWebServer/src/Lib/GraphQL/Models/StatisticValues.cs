/*
 * Carries named counts for GraphQL results, with an optional read-only label on the subclass.
 */
namespace CalvaTra.WebServer.Lib.GraphQL.Models
{
    public class StatisticValue
    {
        public StatisticValue()
        {
        }

        public StatisticValue(string id, long value)
        {
            Id = id;
            Value = value;
        }

        public string Id { get; set; }
        public long Value { get; set; }
    }

    public class LabeledStatisticValue : StatisticValue
    {
        /// <summary>
        /// Takes the label first and the id last, unlike the base's (id, value) order, so
        /// positional calls must follow it.
        /// </summary>
        public LabeledStatisticValue(string label, long value, string id) : base(id, value)
        {
            Label = label;
        }

        public string Label { get; }
    }
}
