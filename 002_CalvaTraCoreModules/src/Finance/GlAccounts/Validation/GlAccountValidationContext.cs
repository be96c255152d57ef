using CalvaTra.API.Validation;
using CalvaTra.Core.Modules.Configuration.Validation.Services;
using CalvaTra.DataModels.Accounts;

namespace CalvaTra.Core.Modules.Finance.GlAccounts.Validation;

/// <summary>
/// Validation context for general-ledger accounts.
/// </summary>
public class GlAccountValidationContext : ValidationContext
{
   
}
