namespace CalvaTra.DataModels.Commissions
{
    /// <summary>
    /// The commission models' namespace, imported by the salesperson models.
    /// </summary>
    internal static class CommissionModels
    {
    }
}
