namespace CalvaTra.DataModels.Audits
{
    /// <summary>
    /// The audit models' namespace, imported by the company database context.
    /// </summary>
    public static class AuditModels
    {
    }
}
