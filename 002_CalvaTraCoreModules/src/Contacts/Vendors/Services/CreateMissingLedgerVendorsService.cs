/*
 * Links ledger transactions to vendor records for one company. Unmatched vendor_id values in
 * ledger_a_transaction are recapitalized first. Then values in ledger_c through ledger_g that
 * match neither a vendor id nor, ignoring case, a vendor name become new vendors named after them.
 * Those ledger rows are then rewritten to the id of the vendor whose name matches. Vendors must
 * exist before the update pass, because it finds them by name, and the result is the total of rows
 * changed by both steps.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Modules.Contacts.CodeGeneration.Services;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Services;

public class CreateMissingLedgerVendorsService
{
    private readonly ICompanyDbContextFactory companyDbContextFactory;
    private readonly CodeGeneratorService codeGeneratorService;

    public CreateMissingLedgerVendorsService(ICompanyDbContextFactory companyDbContextFactory, CodeGeneratorService codeGeneratorService)
    {
        this.companyDbContextFactory = companyDbContextFactory;
        this.codeGeneratorService = codeGeneratorService;
    }

    /// <summary>
    /// Matches any Unicode letter; applied to a one-character string, it tests whether that
    /// character is a letter.
    /// </summary>
    private static readonly Regex IsAlphabetic = new Regex(@"[\p{L}]");

    public async Task<int> Execute(string companyId)
    {
        var context = companyDbContextFactory.CreateDbContextFromCompanyId(companyId, true);
        var updates = await UpdateLedgerA(context);
        // Collects values from all five tables and drops exact duplicates.
        var list = new HashSet<string>();

        for (var letter = 'c'; letter <= 'g'; letter++)
        {
            var sql = $@"
SELECT DISTINCT l.vendor_id
FROM ledger_{letter}_transaction l
    LEFT JOIN vendor v on v.id = l.vendor_id
    LEFT OUTER JOIN vendor v2 on upper(v2.name) = upper(l.vendor_id)
WHERE l.vendor_id != '' AND v.id IS NULL AND v2.id IS null";

            (await context.Database.SqlQueryRaw<string>(sql).ToListAsync()).ForEach(id => list.Add(id));
        }

        await GenerateVendors(list, context);

        for (var letter = 'c'; letter <= 'g'; letter++)
        {
            // Rows whose vendor_id is not a vendor id get the id of the vendor whose name matches
            // it, ignoring case.
            var sql = $@"UPDATE ledger_{letter}_transaction 
SET vendor_id = d.vendor_id
FROM (SELECT lt.id, v2.id vendor_id
      FROM ledger_{letter}_transaction lt
               LEFT OUTER JOIN vendor v on v.id = lt.vendor_id
               LEFT JOIN vendor v2 on upper(v2.name) = upper(lt.vendor_id)
      WHERE lt.vendor_id != '' AND v.id IS NULL) AS d
WHERE d.id = ledger_{letter}_transaction.id";

            updates += await context.Database.ExecuteSqlRawAsync(sql);
        }

        return updates;
    }

    /// <summary>
    /// Lowercases each unmatched id, then uppercases every character that starts the string or
    /// follows a non-letter, so "ACME-tools 3m" becomes "Acme-Tools 3M". A row is updated only
    /// where this changes the text.
    /// </summary>
    private static async Task<int> UpdateLedgerA(CompanyDbContext dbContext)
    {
        var sql = @"
SELECT DISTINCT l.vendor_id
    FROM ledger_a_transaction l
LEFT JOIN vendor v on v.id = l.vendor_id
WHERE l.vendor_id != '' AND v.id IS NULL";

        var resultIds = await dbContext.Database.SqlQueryRaw<string>(sql).ToListAsync();
        var updates = 0;

        foreach (var id in resultIds)
        {
            var convertedId = string.Empty;
            var found = false;

            foreach (var c in id.ToLower().ToCharArray())
            {
                if (!found)
                {
                    convertedId += c.ToString().ToUpperInvariant();
                }
                else
                {
                    convertedId += c;
                }

                found = IsAlphabetic.Match(c.ToString()).Success;
            }

            if (!string.Equals(id, convertedId, StringComparison.Ordinal))
            {
                updates += await dbContext.Database.ExecuteSqlInterpolatedAsync($"UPDATE ledger_a_transaction SET vendor_id={convertedId} WHERE vendor_id={id}");
            }
        }

        return updates;
    }

    private async Task GenerateVendors(HashSet<string> vendorIds, CompanyDbContext context)
    {
        foreach (var id in vendorIds)
        {
            // The set compares case-sensitively, so "acme" and "ACME" can both arrive here; saving
            // each new vendor at once lets this case-insensitive lookup find the first and skip
            // the second.
            var vendor = await context.Vendor.AsNoTracking().Select(v => new { v.Name, v.Id}).FirstOrDefaultAsync(v => v.Name.ToUpper() == id.ToUpper());

            if (vendor is null)
            {
                // create it
                var newVendor = new DataModels.Contacts.Vendor() { Name = id };
                newVendor.Id = codeGeneratorService.GetCode(newVendor);
                context.Vendor.Add(newVendor);
                await context.SaveChangesAsync();
            }
        }
    }
}
