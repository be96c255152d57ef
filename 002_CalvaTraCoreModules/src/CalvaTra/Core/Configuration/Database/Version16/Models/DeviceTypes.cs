namespace CalvaTra.Core.Configuration.Database.Version16.Models;

// Note: If changed you also need to change the database value

// ReSharper disable once InconsistentNaming
public enum DeviceTypes
{
    /// <summary>
    /// These numbers must match the values stored in the database.
    /// </summary>
    PrintServer = 0,
    WorkStation = 1,
    Laptop = 2,
    Tablet = 3,
    Smartphone = 4,
}
