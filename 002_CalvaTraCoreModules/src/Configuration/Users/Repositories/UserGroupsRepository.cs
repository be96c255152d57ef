/*
 * Exposes UserGroup records of the company database through the generic Repository base, adding no
 * logic of its own.
 */
using CalvaTra.Core.CompanyDb.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Users;

namespace CalvaTra.Core.Modules.Configuration.Users.Repositories
{
    public class UserGroupsRepository : Repository<UserGroup, CompanyDbContext>
    {
        public UserGroupsRepository(CompanyDbContext context) : base(context) { }
    }
}
