/*
 * Picks the address text to use: a non-empty raw string is returned as is, otherwise a parsed
 * address is formatted into one line, else null.
 */
using CalvaTra.DataModels.Addresses;

namespace CalvaTra.Integrations.AddressLookup
{
    public static class Helpers
    {
        public static string ResolveAddress(string address = null, Address parsed = null) {
            if (string.IsNullOrEmpty(address)) {
                if (parsed is not null)
                    return parsed.Line1 + ", " + parsed.ZipCode.City + ", " + parsed.ZipCode.State + " " + parsed.ZipCode.Id;

                return null;
            }

            return address;
        }
    }
}
