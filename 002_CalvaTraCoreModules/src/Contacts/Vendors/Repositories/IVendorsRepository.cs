/*
 * Vendor data access: the shared string-keyed get, save, exists, query and delete contracts, plus
 * a search returning an optionally untracked query.
 */
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Core.Modules.Contacts.Vendors.Repositories;

public interface IVendorsRepository :
    IEntityGetRepository<Vendor, string>,
    IEntitySaveRepository<Vendor>,
    IEntityExistsRepository<string>,
    IEntityQueryableRepository<Vendor>,
    IEntityDeleteRepository<Vendor>
{
    IQueryable<Vendor> SearchBy(string searchBy, bool untracked = false);
}
