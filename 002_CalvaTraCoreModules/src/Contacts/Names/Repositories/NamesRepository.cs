/*
 * Stores and loads Name entities through a CompanyDbContext. Adding a name also stages a
 * NamePosted row with the same Id, and reads include ZipCode and can skip change tracking.
 * BeginTransaction opens a transaction only when none is active, and Save commits and clears only
 * that transaction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.Models;
using CalvaTra.API.Lib.Database;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace CalvaTra.Core.Modules.Contacts.Names.Repositories;

public partial class NamesRepository : INamesRepository, IEntityGetRepository<Name, string>
{
    private readonly CompanyDbContext context;
    /// <summary>
    /// Set only when this repository opened the transaction; otherwise it stays null and Save
    /// leaves committing to whoever owns the active transaction.
    /// </summary>
    private IDbContextTransaction? transaction;

    public NamesRepository(CompanyDbContext context)
    {
        this.context = context;
    }

    public EntityChangedFields ChangedFields(Name name)
    {
        return context.ChangedFields(name);
    }

    #region EntityGet

    public async Task BeginTransaction()
    {
        if (context.Database.CurrentTransaction is not null) return;

        transaction = await context.Database.BeginTransactionAsync();
    }

    public async Task Add(Name name)
    {
        await context.Name.AddAsync(name);
        // The NamePosted row shares the name's Id and is written by the same SaveChanges call.
        await context.NamePosted.AddAsync(new NamePosted
        {
            Id = name.Id
        });
    }
    #endregion EntityGet

    
}

public partial class NamesRepository
{
    public Task<Name?> GetById(string id, bool untracked = false)
    {
        var query = context.Name.AsQueryable();

        if (untracked)
        {
            // Entities read this way are not tracked, so later edits to them are not written by
            // Save.
            query = query.AsNoTracking();
        }

        return query.Include(n => n.ZipCode)
            .FirstOrDefaultAsync(n => n.Id == id);
    }

    public async Task<IEnumerable<Name>> GetByIds(IEnumerable<string> ids, bool untracked = false)
    {
        var query = context.Name.AsQueryable();

        if (untracked)
        {
            query = query.AsNoTracking();
        }

        return await query.Include(n => n.ZipCode)
            .Where(n => ids.Contains(n.Id)).ToListAsync();
    }
}

public partial class NamesRepository
{
    public async Task<bool> Save(Name name)
    {
        // Writes every pending change the context tracks, not only those of the given name.
        var qtyChanges = await context.SaveChangesAsync();

        if (transaction is not null)
        {
            await transaction.CommitAsync();
            await transaction.DisposeAsync();
            transaction = null;
        }

        // After Add, the Name and NamePosted inserts give a count of at least 2, so this returns
        // true; with no pending changes it returns false.
        return qtyChanges >= 1;
    }
}
