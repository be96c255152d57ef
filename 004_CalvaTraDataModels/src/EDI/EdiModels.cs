namespace CalvaTra.DataModels.EDI
{
    /// <summary>
    /// The EDI models' namespace, imported by the company database context.
    /// </summary>
    public static class EdiModels
    {
    }
}
