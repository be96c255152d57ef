/*
 * Resolves scanned barcodes of the form "#E" followed by an employee id into employee matches. It
 * checks that the id exists by querying through a fresh context from the factory.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Barcodes;
using CalvaTra.Core.Modules.Barcodes.Services;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.Employees.Services {
  internal class EmployeeBarcodeMatcher : IBarcodeMatcher {
    private readonly ICompanyDbContextFactory factory;

    public EmployeeBarcodeMatcher(ICompanyDbContextFactory factory) {
      this.factory = factory;
    }

    public async Task<List<BarcodeMatch>> Match(string code, CancellationToken ctx = default) {
      var matches = new List<BarcodeMatch>();
      // Any other prefix returns the empty list without touching the database.
      if (!code.StartsWith("#E")) return matches;
      var context = factory.CreateDbContext();
      // Everything after the prefix is the id, so "#E1234" looks up "1234", and a bare "#E" looks
      // up an empty id.
      var employeeId = code[2..];
      var empId = await context.Employee
        .Where(e => e.Id == employeeId)
        .Select(e => e.Id)
        .FirstOrDefaultAsync(ctx);
      // At most one match is returned, because the query takes the first Id only.
      if (empId != null) {
        matches.Add(new BarcodeMatch {
          Id = empId,
          EntityType = "Employee"
        });
      }
      return matches;
    }

    public string[] MatchTypes => new[] { "Employee" };
  }
}
