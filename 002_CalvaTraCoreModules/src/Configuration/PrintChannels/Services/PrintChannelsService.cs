/*
 * Application service for print channels that drives the repository and the validation service in
 * a fixed flow. New stages a channel on the repository and wraps it as NEW. Validate runs the
 * validators and keeps the entity only when it passes. Save commits only a validated entity, so
 * ValidateAndSave is the path that persists. GetById wraps found rows as EXISTING, and Delete
 * loads a channel before deleting it.
 */
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.API.Lib.Database;
using CalvaTra.Core.Modules.Configuration.PrintChannels.Models;
using CalvaTra.Core.Modules.Configuration.PrintChannels.Repositories;
using CalvaTra.Core.Modules.Configuration.PrintChannels.Validation;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels.Services
{
    public class PrintChannelsService : IPrintChannelsService
    {
        private readonly IPrintChannelsRepository repo;
        private readonly IPrintChannelValidationService validation;

        public PrintChannelsService(IPrintChannelsRepository repo, IPrintChannelValidationService validation)
        {
            this.repo = repo;
            this.validation = validation;
        }

        public Task<PrintChannelResult> New(PrintChannel printChannel)
        {
            this.repo.Add(printChannel);
            // At this point the channel is only tracked; it is written when Save runs on the same
            // repository.
            return Task.FromResult(new PrintChannelResult { State = API.Validation.EntityState.NEW, Data = printChannel });
        }

        public async Task<PrintChannelValidateResult> Validate(PrintChannelResult printChannelResult)
        {
            var printChannel = printChannelResult.Data;
            var validationResult = await this.validation.Validate(printChannelResult.Data, printChannelResult.GenerateValidationContext());
            
            // Data is null when validation fails, which makes Save skip the database; Result keeps
            // the original input either way.
            return new PrintChannelValidateResult { Data = validationResult.IsValid ? printChannel : null, Result = printChannelResult, Validation = validationResult };
        }

        public async Task<PrintChannelSaveResult> ValidateAndSave(PrintChannelResult printChannelResult)
        {
            var validateResult = await Validate(printChannelResult);
            return await Save(validateResult);
        }

        public async Task<PrintChannelSaveResult> Save(PrintChannelValidateResult validateResult)
        {
            var printChannel = validateResult.Data;
            
            // Both paths return the same copied result; only a valid, non-null entity reaches the
            // repository.
            if (printChannel is null || !validateResult.IsValid)
            {
                return PrintChannelSaveResult.FromValidateResult(validateResult);
            }
            await this.repo.Save(printChannel);
            return PrintChannelSaveResult.FromValidateResult(validateResult);
        }

        public async Task<PrintChannelResult?> GetById(int id)
        {
            var channel = await this.repo.GetById(id);
            if (channel is null)
            {
                return null;
            }
            return new PrintChannelResult{State = API.Validation.EntityState.EXISTING, Data = channel};
           
        }

        public IQueryable<PrintChannel>? GetQueryable(bool untracked = false)
        {
            return this.repo.GetQueryable(untracked);
        }

        public async Task<bool> Delete(int printChannelId)
        {
            var printChannel = await repo.GetById(printChannelId);
            // An unknown id gives false, and known ids of 16 or lower make the repository throw
            // InvalidOperationException.
            if (printChannel is null)
            {
                return false;
            }

            return await repo.Delete(printChannel);
        }
    }
}
