/*
 * Refreshes an employee's geocodes when an EmployeeAddressChangeEvent arrives. It passes the
 * event's employee to GeocodingService. EmployeesService publishes this event after a save that
 * changes the street address or zip code id.
 */
using CalvaTra.Core.Modules.Contacts.Employees.Events;
using CalvaTra.Core.Modules.Contacts.Geocoding;
using libc.eventbus.Types;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.Employees.EventHandlers {
  public class EmployeeAddressChangeEventHandler : IEventHandler<EmployeeAddressChangeEvent> {
    private readonly GeocodingService geocodingService;

    public EmployeeAddressChangeEventHandler(GeocodingService geocodingService) {
      this.geocodingService = geocodingService;
    }

    /// <summary>
    /// Returns the geocoding task itself, so the event bus awaits the update and sees any failure
    /// it raises.
    /// </summary>
    public Task Handle(EmployeeAddressChangeEvent ev) {
      return geocodingService.UpdateEmployeeGeocodesAsync(ev.Employee);
    }
  }
}
