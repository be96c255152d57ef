/*
 * Rejects a new board when the database already holds one with the same board id, load number and
 * production run number, matched together.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Attributes;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Lumber;
using Microsoft.EntityFrameworkCore;
using EntityState = CalvaTra.API.Validation.EntityState;

namespace CalvaTra.Lumber.Validation.Validators
{
    [ValidatorAttribute("primary_key", "Existing board with the same board id, load number and production run number does not exist", null, true, false, "BoardId", true, null, EntityState.New)]
    public class PrimaryKeyNotExists : IValidator<BoardValidate, BoardValidationContext>
    {
        private readonly ICompanyDbContextFactory factory;

        public PrimaryKeyNotExists(ICompanyDbContextFactory factory)
        {
            this.factory = factory;
        }

        public async Task<IValidationResult> Validate(BoardValidate data, BoardValidationContext context, string field, object? config = null)
        {
            // Any state other than New passes without querying the database.
            if (context.State != EntityState.New)
            {
                return new ValidationSuccess();
            }

            // All three fields must match at once. For example, id 7, load 3, run "B" passes even
            // when id 7, load 3, run "A" already exists.
            return !(await factory.CreateDbContext().Board.AnyAsync(b => b.BoardId == data.BoardId && b.LoadNumber == data.LoadNumber && b.ProductionRunNumber == data.ProductionRunNumber)) 
                ? new ValidationSuccess() 
                : new ValidationError("A board with this board id, load number and production run number already exists.");
        }
    }
}
