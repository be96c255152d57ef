/*
 * Creates, validates, saves and reads item scans. The usual order is New, which fills in identity
 * and audit fields and stages the scan in the repository, and then ValidateAndSave, or Validate
 * followed by Save. Save persists only when validation left Data set. After a write it publishes
 * ItemScanUpdatedEvent when the session has a company. GetById wraps an existing scan as an
 * update.
 */
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Configuration.Session;
using CalvaTra.Core.Modules.Inventory.ItemScans.Events;
using CalvaTra.Core.Modules.Inventory.ItemScans.Repositories;
using CalvaTra.Core.Modules.Inventory.ItemScans.Validation;
using CalvaTra.DataModels.Items;
using Microsoft.AspNetCore.Identity;
using IdGen;

namespace CalvaTra.Core.Modules.Inventory.ItemScans.Services;

public class ItemScansService : IItemScansService
{
    private readonly IItemScansRepository repo;
    private readonly IItemScanValidationService validation;
    private readonly IABCSession session;
    private readonly UserManager<User> userManager;
    private readonly IdGenerator idGenerator;
    private readonly EventBus eventBus;

    public ItemScansService(IItemScansRepository repo,
        IItemScanValidationService validation,
        IABCSession session,
        UserManager<User> userManager,
        IdGenerator idGenerator,
        EventBus eventBus)
    {
        this.repo = repo;
        this.validation = validation;
        this.session = session;
        this.userManager = userManager;
        this.idGenerator = idGenerator;
        this.eventBus = eventBus;
    }

    /// <summary>
    /// A caller-supplied non-zero Id is kept. Only 0 gets a generated id.
    /// </summary>
    public async Task<Models.ItemScanResult> New(ItemScan itemScan)
    {
        if (itemScan.Id == 0)
        {
            itemScan.Id = idGenerator.CreateId();
        }

        // This uses local server time.
        itemScan.Added = DateTime.Now;
        // With no session user, Username becomes "" and the user lookup runs with that. UserId
        // falls back to "" when no user is found.
        itemScan.Username = session.UserName ?? "";
        itemScan.UserId = (await userManager.FindByNameAsync(itemScan.Username))?.Id ?? "";

        // The scan is only staged here. It is written by a later Save.
        repo.Add(itemScan);

        return new Models.ItemScanResult
        {
            State = API.Validation.EntityState.Add,
            Data = itemScan
        };
    }

    public async Task<Models.ItemScanValidateResult> Validate(Models.ItemScanResult itemScanResult)
    {
        var itemScan = itemScanResult.Data;
        // The validation context comes from the result itself, which includes its Add or Update
        // state.
        var validation = await this.validation.Validate(itemScanResult.Data, itemScanResult.GenerateValidationContext());
        // Data is set only when validation passed. Save reads this null as "do not persist".
        return new Models.ItemScanValidateResult
        {
            Data = validation.IsValid ? itemScan : null,
            Result = itemScanResult,
            Validation = validation
        };
    }

    public async Task<Models.ItemScanSaveResult> ValidateAndSave(Models.ItemScanResult itemScanResult)
    {
        var validationResult = await Validate(itemScanResult);
        return await Save(validationResult);
    }

    public async Task<Models.ItemScanSaveResult> Save(Models.ItemScanValidateResult validateResult)
    {
        var itemScan = validateResult.Data;
        // A failed validation returns early with no write and no event. It still returns the
        // validation details.
        if (itemScan == null)
        {
            return Models.ItemScanSaveResult.FromValidateResult(validateResult);
        }

        // The repository save commits every change tracked by the context, including the scan
        // staged by New.
        await repo.Save(itemScan);

        // The event is published only when the session has a company id.
        if (session.CompanyId != null)
        {
            await eventBus.PublishAsync(new ItemScanUpdatedEvent(itemScan, session.CompanyId));
        }

        return Models.ItemScanSaveResult.FromValidateResult(validateResult);
    }

    public async Task<Models.ItemScanResult?> GetById(long id)
    {
        var itemScan = await repo.GetById(id);
        if (itemScan == null)
        {
            return null;
        }

        // Existing scans come back in Update state, so validators that run only on Add skip them.
        return new Models.ItemScanResult
        {
            State = API.Validation.EntityState.Update,
            Data = itemScan
        };
    }

    public IQueryable<ItemScan> GetQueryable(bool untracked = false)
    {
        return repo.GetQueryable(untracked);
    }
}
