/*
 * Reads and stages zip code rows through one injected company database context; Add only queues an
 * entity, and nothing is written until Save commits the context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Lib.Database;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Modules.Contacts.ZipCodes.Repositories
{
	public class ZipCodesRepository : IZipCodesRepository
	{
		private readonly CompanyDbContext _context;

		public ZipCodesRepository(CompanyDbContext context)
		{
			_context = context;
		}

		/// <summary>
		/// Returns null when no row has the id; untracked results are not watched, so later edits
		/// to them are not saved.
		/// </summary>
		public async Task<ZipCode> GetById(string id, bool untracked = false)
		{
			IQueryable<ZipCode> query = _context.ZipCode.AsQueryable();

			if (untracked)
			{
				query = query.AsNoTracking();
			}

			return await query.FirstOrDefaultAsync(z => z.Id == id);
		}

		public async Task<IEnumerable<ZipCode>> GetByIds(IEnumerable<string> ids, bool untracked = false)
		{
			IQueryable<ZipCode> query = _context.ZipCode.AsQueryable();

			if (untracked)
			{
				query = query.AsNoTracking();
			}

			return await query.Where(z => ids.Contains(z.Id)).ToListAsync();
		}

		public async Task Add(ZipCode zipCode)
		{
			await _context.ZipCode.AddAsync(zipCode);
		}

		/// <summary>
		/// The argument is unused: all pending changes on the shared context are committed, and
		/// true means at least one row was written.
		/// </summary>
		public async Task<bool> Save(ZipCode zipCode)
		{
			return await _context.SaveChangesAsync() > 0;
		}
	}
}
