namespace CalvaTra.DataModels.Accounting
{
    /// <summary>
    /// The accounting models' namespace, imported by the company database context.
    /// </summary>
    public static class AccountingModels
    {
    }
}
