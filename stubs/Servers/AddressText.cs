// Shared by the geocoding stand-ins (Google, HERE, Melissa): reads an address written as
// "12 Main St, Springfield, IL 62704" into its parts, and gives it a position that is the same for
// the same address, since the stand-ins have no map.
using System.Security.Cryptography;
using System.Text;

namespace StandIns
{
    internal class AddressText
    {
        public string HouseNumber { get; private set; }
        public string Street { get; private set; }
        public string City { get; private set; }
        public string State { get; private set; }
        public string PostalCode { get; private set; }
        public double Latitude { get; private set; }
        public double Longitude { get; private set; }
        public string Key { get; private set; }

        public string Label => string.Join(", ", new[] { $"{HouseNumber} {Street}".Trim(), City, $"{State} {PostalCode}".Trim() }.Where(p => p != ""));

        public static AddressText Parse(string text)
        {
            var parts = text.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
            var line = parts.ElementAtOrDefault(0) ?? "";
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var numbered = words.Length > 1 && char.IsDigit(words[0][0]);
            var region = (parts.ElementAtOrDefault(2) ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);

            // The position comes from a hash of the text, not from a map: it lies between
            // latitudes 25 and 49 and longitudes -124 and -67, so two neighbouring addresses can
            // land far apart, unlike with a real geocoder.
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(text.Trim().ToUpperInvariant()));
            return new AddressText
            {
                HouseNumber = numbered ? words[0] : "",
                Street = string.Join(" ", numbered ? words.Skip(1) : words),
                City = parts.ElementAtOrDefault(1) ?? "",
                State = region.ElementAtOrDefault(0) ?? "",
                PostalCode = region.ElementAtOrDefault(1) ?? "",
                Latitude = Math.Round(25 + BitConverter.ToUInt32(hash, 0) / (double)uint.MaxValue * 24, 6),
                Longitude = Math.Round(-124 + BitConverter.ToUInt32(hash, 4) / (double)uint.MaxValue * 57, 6),
                Key = Convert.ToHexString(hash, 0, 8)
            };
        }
    }
}
