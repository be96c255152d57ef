/*
 * Registers the application's named authorization policies on ASP.NET Core's AuthorizationOptions,
 * one for each record area and operation. Almost every policy carries a single requirement object
 * built from a one-character area code. The requirement type (add, delete, read, update, or the L1
 * read and update variants) together with that code is what authorization handlers receive. A
 * policy succeeds only if registered handlers succeed its requirement, so handlers for these
 * requirement types must be registered in the service container. This method must run while
 * AuthorizationOptions is being configured, before any request looks up a policy by name.
 */
using CalvaTra.Core.Configuration.Authorization.Requirements;
using Microsoft.AspNetCore.Authorization;

namespace CalvaTra.Core.Configuration.Authorization
{
    public static class AuthorizationOptionsExtension
    {
        /// <summary>
        /// Each policy name is the area followed by the operation. AddPolicy stores policies by
        /// name, so calling this again, or later adding a policy under one of these names, replaces
        /// the earlier entry instead of adding a second one.
        /// </summary>
        public static void AddRecordAccessPolicies(this AuthorizationOptions options)
        {
            // Each area passes one code unchanged to all of its requirements, so its add, delete,
            // read and update policies share one character. A code need not match the area's
            // initial; this area uses '('.
            options.AddPolicy("BankStatementReconciliationAdd", p => p.AddRequirements(new AddRecordReq('(')));
            options.AddPolicy("BankStatementReconciliationDelete", p => p.AddRequirements(new DeleteRecordReq('(')));
            options.AddPolicy("BankStatementReconciliationRead", p => p.AddRequirements(new ReadRecordReq('(')));
            options.AddPolicy("BankStatementReconciliationUpdate", p => p.AddRequirements(new UpdateRecordReq('(')));
            options.AddPolicy("BillsAdd", p => p.AddRequirements(new AddRecordReq('B')));
            options.AddPolicy("BillsDelete", p => p.AddRequirements(new DeleteRecordReq('B')));
            options.AddPolicy("BillsRead", p => p.AddRequirements(new ReadRecordReq('B')));
            options.AddPolicy("BillsUpdate", p => p.AddRequirements(new UpdateRecordReq('B')));
            options.AddPolicy("CustomersAdd", p => p.AddRequirements(new AddRecordReq('C')));
            options.AddPolicy("CustomersDelete", p => p.AddRequirements(new DeleteRecordReq('C')));
            options.AddPolicy("CustomersRead", p => p.AddRequirements(new ReadRecordReq('C')));
            options.AddPolicy("CustomersUpdate", p => p.AddRequirements(new UpdateRecordReq('C')));
            options.AddPolicy("EmployeesAdd", p => p.AddRequirements(new AddRecordReq('E')));
            options.AddPolicy("EmployeesDelete", p => p.AddRequirements(new DeleteRecordReq('E')));
            options.AddPolicy("EmployeesRead", p => p.AddRequirements(new ReadRecordReq('E')));
            options.AddPolicy("EmployeesUpdate", p => p.AddRequirements(new UpdateRecordReq('E')));
            options.AddPolicy("ItemsAdd", p => p.AddRequirements(new AddRecordReq('I')));
            options.AddPolicy("ItemsDelete", p => p.AddRequirements(new DeleteRecordReq('I')));
            options.AddPolicy("ItemsRead", p => p.AddRequirements(new ReadRecordReq('I')));
            // Items has two extra policies, ItemsReadCost and ItemsUpdateCost. They use the L1
            // requirement types with the same 'I' code, so access to cost can be granted
            // separately from ordinary item read and update.
            options.AddPolicy("ItemsReadCost", p => p.AddRequirements(new ReadRecordL1Req('I')));
            options.AddPolicy("ItemsUpdate", p => p.AddRequirements(new UpdateRecordReq('I')));
            options.AddPolicy("ItemsUpdateCost", p => p.AddRequirements(new UpdateRecordL1Req('I')));
            // Invoices use 'R' and Payments below use 'D', so an area's code comes from this
            // table, not from its policy name.
            options.AddPolicy("InvoicesAdd", p => p.AddRequirements(new AddRecordReq('R')));
            options.AddPolicy("InvoicesDelete", p => p.AddRequirements(new DeleteRecordReq('R')));
            options.AddPolicy("InvoicesRead", p => p.AddRequirements(new ReadRecordReq('R')));
            options.AddPolicy("InvoicesUpdate", p => p.AddRequirements(new UpdateRecordReq('R')));
            options.AddPolicy("JobsAdd", p => p.AddRequirements(new AddRecordReq('J')));
            options.AddPolicy("JobsDelete", p => p.AddRequirements(new DeleteRecordReq('J')));
            options.AddPolicy("JobsRead", p => p.AddRequirements(new ReadRecordReq('J')));
            options.AddPolicy("JobsUpdate", p => p.AddRequirements(new UpdateRecordReq('J')));
            options.AddPolicy("NamesAdd", p => p.AddRequirements(new AddRecordReq('N')));
            options.AddPolicy("NamesDelete", p => p.AddRequirements(new DeleteRecordReq('N')));
            options.AddPolicy("NamesRead", p => p.AddRequirements(new ReadRecordReq('N')));
            options.AddPolicy("NamesUpdate", p => p.AddRequirements(new UpdateRecordReq('N')));
            options.AddPolicy("PaymentsAdd", p => p.AddRequirements(new AddRecordReq('D')));
            options.AddPolicy("PaymentsDelete", p => p.AddRequirements(new DeleteRecordReq('D')));
            options.AddPolicy("PaymentsRead", p => p.AddRequirements(new ReadRecordReq('D')));
            options.AddPolicy("PaymentsUpdate", p => p.AddRequirements(new UpdateRecordReq('D')));
            options.AddPolicy("PurchaseOrdersAdd", p => p.AddRequirements(new AddRecordReq('O')));
            options.AddPolicy("PurchaseOrdersDelete", p => p.AddRequirements(new DeleteRecordReq('O')));
            options.AddPolicy("PurchaseOrdersRead", p => p.AddRequirements(new ReadRecordReq('O')));
            options.AddPolicy("PurchaseOrdersUpdate", p => p.AddRequirements(new UpdateRecordReq('O')));
            // Rentals have no area requirement: any authenticated user satisfies all four Rentals
            // policies, and none of the record requirements are evaluated for them.
            options.AddPolicy("RentalsAdd", p => p.RequireAuthenticatedUser());
            options.AddPolicy("RentalsDelete", p => p.RequireAuthenticatedUser());
            options.AddPolicy("RentalsRead", p => p.RequireAuthenticatedUser());
            options.AddPolicy("RentalsUpdate", p => p.RequireAuthenticatedUser());
            options.AddPolicy("SalespeopleAdd", p => p.AddRequirements(new AddRecordReq('S')));
            options.AddPolicy("SalespeopleDelete", p => p.AddRequirements(new DeleteRecordReq('S')));
            options.AddPolicy("SalespeopleRead", p => p.AddRequirements(new ReadRecordReq('S')));
            options.AddPolicy("SalespeopleUpdate", p => p.AddRequirements(new UpdateRecordReq('S')));
            // System setup uses '#', a non-letter code like the one used for bank statement
            // reconciliation.
            options.AddPolicy("SystemSetupAdd", p => p.AddRequirements(new AddRecordReq('#')));
            options.AddPolicy("SystemSetupDelete", p => p.AddRequirements(new DeleteRecordReq('#')));
            options.AddPolicy("SystemSetupRead", p => p.AddRequirements(new ReadRecordReq('#')));
            options.AddPolicy("SystemSetupUpdate", p => p.AddRequirements(new UpdateRecordReq('#')));
            options.AddPolicy("VendorsAdd", p => p.AddRequirements(new AddRecordReq('V')));
            options.AddPolicy("VendorsDelete", p => p.AddRequirements(new DeleteRecordReq('V')));
            options.AddPolicy("VendorsRead", p => p.AddRequirements(new ReadRecordReq('V')));
            options.AddPolicy("VendorsUpdate", p => p.AddRequirements(new UpdateRecordReq('V')));
            // Work orders use lowercase 'o' while purchase orders use uppercase 'O'. These are
            // distinct char values, so changing the case here would give work orders the
            // purchase-order code.
            options.AddPolicy("WorkOrdersAdd", p => p.AddRequirements(new AddRecordReq('o')));
            options.AddPolicy("WorkOrdersDelete", p => p.AddRequirements(new DeleteRecordReq('o')));
            options.AddPolicy("WorkOrdersRead", p => p.AddRequirements(new ReadRecordReq('o')));
            options.AddPolicy("WorkOrdersUpdate", p => p.AddRequirements(new UpdateRecordReq('o')));
            options.AddPolicy("ZipCodesAdd", p => p.AddRequirements(new AddRecordReq('Z')));
            options.AddPolicy("ZipCodesDelete", p => p.AddRequirements(new DeleteRecordReq('Z')));
            options.AddPolicy("ZipCodesRead", p => p.AddRequirements(new ReadRecordReq('Z')));
            options.AddPolicy("ZipCodesUpdate", p => p.AddRequirements(new UpdateRecordReq('Z')));
        }
    }
}
