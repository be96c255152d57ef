/*
 * Shipping zone and manifest records, each holding only a nullable string key.
 */
namespace CalvaTra.DataModels.Shipping
{
    public class ShippingZone
    {
        public string? Id { get; set; }
    }

    public class Manifest
    {
        public string? Id { get; set; }
    }
}
