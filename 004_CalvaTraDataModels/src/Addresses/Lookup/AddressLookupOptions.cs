namespace CalvaTra.API.AddressLookup
{
    /// <summary>
    /// The address lookup providers an address can be verified by; None when no provider verified
    /// it.
    /// </summary>
    public enum AddressLookupOptions
    {
        None,
        Here,
        Google,
        Melissa
    }
}
