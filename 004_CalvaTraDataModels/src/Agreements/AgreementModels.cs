namespace CalvaTra.DataModels.Agreements
{
    /// <summary>
    /// The agreement models' namespace, imported by the company database context.
    /// </summary>
    public static class AgreementModels
    {
    }
}
