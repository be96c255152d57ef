namespace CalvaTra.Extensions.DataModelExtensions
{
    /// <summary>
    /// The data model extensions' namespace, imported by the sales order and salesperson models.
    /// </summary>
    internal static class DataModelExtensionMethods
    {
    }
}

namespace CalvaTra.Extensions.CramExtensions
{
    /// <summary>
    /// The CRAM extensions' namespace, imported by the salesperson models.
    /// </summary>
    internal static class CramExtensionMethods
    {
    }
}

namespace CalvaTra.Extensions.StringExtensions
{
    /// <summary>
    /// The string extensions' namespace, imported by the salesperson models.
    /// </summary>
    internal static class StringExtensionMethods
    {
    }
}
