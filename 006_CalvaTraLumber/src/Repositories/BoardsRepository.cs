/*
 * Stores boards through the Entity Framework company context. Add only tracks a board; a later
 * Save writes all of the context's pending changes in one call.
 */
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Lumber;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Lumber.Repositories
{
    public class BoardsRepository : IBoardsRepository
    {
        private readonly CompanyDbContext context;

        public BoardsRepository(CompanyDbContext context)
        {
            this.context = context;
        }

        public void Add(Board entity)
        {
            context.Board.Add(entity);
        }

        public async Task<bool> Save(Board entity)
        {
            // The argument is not used here. The result is true when at least one row changed.
            return await context.SaveChangesAsync() > 0;
        }

        public async Task<bool> Delete(Board board)
        {
            // A board the context is not tracking is not removed, and false is returned without
            // touching the database.
            if (!context.Board.Local.Contains(board))
            {
                return false;
            }

            context.Board.Remove(board);
            return await context.SaveChangesAsync() > 0;
        }

        public EntityChangedFields ChangedFields(Board entity)
        {
            throw new NotSupportedException();
        }

        public Task BeginTransaction()
        {
            throw new NotSupportedException();
        }
    }
}
