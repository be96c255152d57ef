namespace CalvaTra.DataModels.Contractors
{
    /// <summary>
    /// The contractor models' namespace, imported by the company database context.
    /// </summary>
    public static class ContractorModels
    {
    }
}
