/*
 * Binds GetResult to GlAccount data and GlAccountValidationContext, adding no members of its own.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Finance.GlAccounts.Validation;
using CalvaTra.DataModels.Accounts;


namespace CalvaTra.Core.Modules.Finance.GlAccounts.Models;

public class GlAccountResult
    : GetResult<GlAccount, GlAccountValidationContext>
{
   
}
