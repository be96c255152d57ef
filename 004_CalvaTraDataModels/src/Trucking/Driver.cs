/*
 * A driver record built on BaseNamedModel, and a vehicle record holding only a key.
 */
namespace CalvaTra.DataModels.Trucking
{
    public class Driver : BaseNamedModel
    {
        public string? Id { get; set; }
    }

    public class Vehicle
    {
        public string? Id { get; set; }
    }
}
