/*
 * Adds a ledgerNumber field to the GlAccount GraphQL type. It loads the system setup record and
 * maps an account that matches one of the five bank GL slots to a ledger number.
 */
using CalvaTra.Core.Modules.Configuration.Companies.Repositories;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Configurations;
using HotChocolate;
using HotChocolate.Resolvers;
using HotChocolate.Types;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalvaTra.WebServer.Modules.Finance.Accounts
{
    [ExtendObjectType(typeof(GlAccount))]
    public class AccountExtensions
    {
        public async Task<int?> LedgerNumber(
            SystemSetupRepository systemSetupRepository,
            IResolverContext context,
            [Parent] GlAccount account)
        {
            // The fetch ignores the requested keys and always returns the single setup record
            // under the empty-string key, which is the only key ever loaded.
            var setup = await context.BatchDataLoader<string, SystemSetup>(
                async (keys, ct) =>
                {
                    SystemSetup data = await systemSetupRepository.GetSetupRecordAsync();
                    return new Dictionary<string, SystemSetup> { { "", data } };
                }).LoadAsync("");

            // The first matching case wins: an account equal to Bank2GLAccountId gets 4, and one
            // listed in both Bank1 and Bank3 gets 3. Accounts that match no slot get null, and so
            // do all accounts when setup is null.
            return setup switch
            {
                null => null,
                var s when s.Bank1GLAccountId == account.Id => 3,
                var s when s.Bank2GLAccountId == account.Id => 4,
                var s when s.Bank3GLAccountId == account.Id => 5,
                var s when s.Bank4GLAccountId == account.Id => 6,
                var s when s.Bank5GLAccountId == account.Id => 7,
                _ => null
            };
        }
    }
}
