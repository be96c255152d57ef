/*
 * Fills gaps in a new employee from a quote-record employee. A field is copied only when the
 * source has a value and the target's is null or whitespace, so the target's existing values are
 * never overwritten.
 */
using CalvaTra.Core.Lib.Extensions;
using CalvaTra.DataModels.Contacts;
using SolidMapper;

namespace CalvaTra.Core.Modules.Contacts.Employees.Services {
  public class EmployeeQuoteRecordMapper : IMapper<Employee, Employee> {
    /// <summary>
    /// Example: source Name "A" with a blank target Name sets target Name to "A", while a target
    /// Phone "555" stays as is.
    /// </summary>
    public void Map(Employee source, Employee target) {
      if (!source.Name.IsNullOrWhitespace() && target.Name.IsNullOrWhitespace()) target.Name = source.Name;
      if (!source.Attention.IsNullOrWhitespace() && target.Attention.IsNullOrWhitespace()) target.Attention = source.Attention;
      if (!source.StreetAddress.IsNullOrWhitespace() && target.StreetAddress.IsNullOrWhitespace()) target.StreetAddress = source.StreetAddress;
      if (!source.ZipCodeId.IsNullOrWhitespace() && target.ZipCodeId.IsNullOrWhitespace()) target.ZipCodeId = source.ZipCodeId;
      if (!source.ZipExt.IsNullOrWhitespace() && target.ZipExt.IsNullOrWhitespace()) target.ZipExt = source.ZipExt;
      if (!source.Email.IsNullOrWhitespace() && target.Email.IsNullOrWhitespace()) target.Email = source.Email;
      if (!source.Phone.IsNullOrWhitespace() && target.Phone.IsNullOrWhitespace()) target.Phone = source.Phone;
    }
  }
}
