/*
 * Rental, item service and address-source states; each enum's first member is 0, so it is that
 * enum's default value.
 */
namespace CalvaTra.DataModels.Rentals
{
    public enum RentalStatus
    {
        New,
        Scheduled,
        Confirmed,
        Out,
        PartialIn,
        Returned
    }

    public enum RentalServiceStatus
    {
        Pending,
        Out,
        In
    }

    public enum CustomerAddressType
    {
        Customer,
        Name
    }
}
