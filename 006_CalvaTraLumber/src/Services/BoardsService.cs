/*
 * Drives a board through creation, validation and saving. New tracks a board in the repository and
 * wraps it in a new-state result. Validate maps the board to the validation model and runs the
 * validators. Save calls the repository only when validation passed. ValidateAndSave chains
 * validation and saving, which is how the mutations use this service.
 */
using CalvaTra.Core.Modules.Contacts.CodeGeneration.Modules;
using CalvaTra.Core.Modules.Contacts.CodeGeneration.Services;
using CalvaTra.DataModels.Lumber;
using CalvaTra.Lumber.Models;
using CalvaTra.Lumber.Repositories;
using CalvaTra.Lumber.Validation;
using CalvaTra.Lumber.Validation.Mappers;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;

namespace CalvaTra.Lumber.Services
{
    public class BoardsService : IBoardsService
    {
        private readonly IBoardsRepository repository;

        private readonly BoardValidationService validationService;

        private readonly BoardValidateMapper validateMapper;

        public BoardsService(
            IBoardsRepository repository,
            CodeGeneratorService codeGeneration,
            BoardValidationService validationService,
            BoardValidateMapper validateMapper)
        {
            this.repository = repository;
            this.validationService = validationService;
            this.validateMapper = validateMapper;
        }

        public Task<BoardResult> New(Board board)
        {
            repository.Add(board);
            return Task.FromResult(new BoardResult() { State = EntityState.New, Data = board });
        }

        public async Task<BoardValidateResult> Validate(BoardResult boardResult)
        {
            var data = validateMapper.Map(boardResult.Data);
            // Here the context comes from the result itself, whereas the overload below builds it
            // from a flag.
            var validation = await Validate(data, (boardResult).GenerateValidationContext());
            return new BoardValidateResult()
            {
                Data = validation.IsValid ? boardResult.Data : null!,
                Result = boardResult,
                Validation = validation
            };
        }

        /// <summary>
        /// Validates a board outside the result flow. isNew chooses New or Update state, which
        /// decides whether state-limited validators such as the duplicate-key check do any work.
        /// </summary>
        public async Task<CalvaTra.API.Lib.ActionResults.ValidateResult> Validate(Board board, bool isNew = false)
        {
            var dataResult = validateMapper.Map(board);
            var context = new BoardValidationContext() { State = isNew ? CalvaTra.API.Validation.EntityState.New : CalvaTra.API.Validation.EntityState.Update };
            var result = new CalvaTra.API.Lib.ActionResults.ValidateResult(await Validate(dataResult, context));
            return result;
        }
        
        /// <summary>
        /// Both public Validate overloads end here, handing the already mapped model and its
        /// context to the validation service.
        /// </summary>
        private async Task<ValidationResultList> Validate(BoardValidate person, BoardValidationContext context)
        {
            return await validationService.Validate(person, context);

        }
        
        public async Task<BoardSaveResult> ValidateAndSave(BoardResult boardResult)
        {
            var validateResult = await Validate(boardResult);
            return await Save(validateResult);
        }

        public async Task<BoardSaveResult> Save(BoardValidateResult validateResult)
        {
            Board board = validateResult.Data;
            // Either check stops the save, but the result is still returned so callers can see the
            // validation errors.
            if (!validateResult.IsValid || board == null)
            {
                return BoardSaveResult.FromValidateResult(validateResult);
            }

            // The repository's boolean is not used, so the returned result does not say whether
            // any row was written.
            await repository.Save(board);
            return BoardSaveResult.FromValidateResult(validateResult);
        }

        public Task<bool> Delete(BoardResult board)
        {
            // Only boards that the repository's context still tracks are deleted; any other board
            // yields false.
            return repository.Delete(board.Data!);
        }
    }
}
