namespace JalvaZo.Attributes
{
    /// <summary>
    /// Names the legacy (CRAM) record type that a model is stored as; Detail names the model of its
    /// detail lines, which continue the same field numbering.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CramTableAttribute : Attribute
    {
        public string Table { get; }
        public Type Detail { get; set; }

        public CramTableAttribute(string table)
        {
            Table = table;
        }
    }

    /// <summary>
    /// Position of a property in the legacy (CRAM) record; ForeignTable names the model that the
    /// field's value refers to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CramFieldAttribute : Attribute
    {
        public int Index { get; }
        public Type ForeignTable { get; set; }

        public CramFieldAttribute(int index)
        {
            Index = index;
        }
    }
}

namespace CRAM
{
    /// <summary>
    /// The legacy record format's namespace, imported by models next to the attributes above.
    /// </summary>
    internal static class CramFormat
    {
    }
}
