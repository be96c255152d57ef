/*
 * Print channel workflow in typed stages: New yields a PrintChannelResult, Validate turns it into
 * a PrintChannelValidateResult, and only that reaches Save; ValidateAndSave does both. GetById may
 * return null.
 */
using CalvaTra.Core.Modules.Configuration.PrintChannels.Models;
using CalvaTra.DataModels.Reports;

namespace CalvaTra.Core.Modules.Configuration.PrintChannels.Services;

public interface IPrintChannelsService
{
    Task<PrintChannelResult> New(PrintChannel itemScan);

    Task<PrintChannelValidateResult> Validate(PrintChannelResult itemScanResult);

    Task<PrintChannelSaveResult> ValidateAndSave(PrintChannelResult itemScanResult);

    Task<PrintChannelSaveResult> Save(PrintChannelValidateResult validateResult);
    Task<PrintChannelResult?> GetById(int id);
    IQueryable<PrintChannel> GetQueryable(bool untracked = false);
    Task<bool> Delete(int printChannelId);
}
