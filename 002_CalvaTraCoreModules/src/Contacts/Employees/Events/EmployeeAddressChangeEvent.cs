/*
 * Event carrying the saved employee whose street address or zip code id changed.
 */
using libc.eventbus.Types;

namespace CalvaTra.Core.Modules.Contacts.Employees.Events {
  public class EmployeeAddressChangeEvent : IEvent {
    public DataModels.Contacts.Employee Employee { get; }

    public EmployeeAddressChangeEvent(DataModels.Contacts.Employee employee) {
      Employee = employee;
    }
  }
}
