namespace CalvaTra.DataModels.Manifest
{
    /// <summary>
    /// The manifest models' namespace, imported by the company database context.
    /// </summary>
    public static class ManifestModels
    {
    }
}
