/*
 * Runs the ledger entry lifecycle: loading into the model, creating with generated ids, validating
 * the header and its detail lines, saving, deleting and listing summaries. Hydrators keyed by
 * transaction type can reshape details after a load (Hydrate) and turn them back into entry
 * details before a save (Dehydrate). The expected order is GetById or New to get a
 * LedgerEntryResult, Validate to turn it into a validate result, then Save, which writes only when
 * that result is valid; ValidateAndSave chains the last two. For validation the model is mapped to
 * a separate validate type.
 */
using CalvaTra.API.Lib.ActionResults;
using CalvaTra.Core.Modules.Configuration.Validation.Services.Models;
using CalvaTra.API.Validation;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Hydration;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Models;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Repositories;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Validation;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Mappers;
using CalvaTra.DataModels.Ledgers;
using IdGen;
using LedgerEntry = CalvaTra.Core.Modules.Finance.LedgerEntries.Models.LedgerEntry;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Services;

public class LedgerEntryService : ILedgerEntryService {
    private readonly IdGenerator idGenerator;
    private readonly ILedgerEntryRepository repo;
    private readonly ILedgerEntryDetailRepository detailRepo;
    private readonly LedgerEntryValidationService entryValidationService;
    private readonly LedgerEntryDetailValidationService detailValidationService;
    private readonly LedgerEntryValidateMapper entryValidateMapper;
    private readonly IDictionary<string, ILedgerEntryHydrator> hydrators;

    public LedgerEntryService(IdGenerator idGenerator,
                              ILedgerEntryRepository repo,
                              ILedgerEntryDetailRepository detailRepo,
                              LedgerEntryValidationService entryValidationService,
                              LedgerEntryDetailValidationService detailValidationService,
                              LedgerEntryValidateMapper entryValidateMapper,
                              IEnumerable<ILedgerEntryHydrator> hydrators) {
        this.idGenerator = idGenerator;
        this.repo = repo;
        this.detailRepo = detailRepo;
        this.entryValidationService = entryValidationService;
        this.detailValidationService = detailValidationService;
        this.entryValidateMapper = entryValidateMapper;
        // ToDictionary throws if two hydrators report the same EntityType, so building the service
        // fails in that case.
        this.hydrators = hydrators.ToDictionary(h => h.EntityType);
    }


    #region Interface Implementation


    public async Task<LedgerEntryResult?> GetById(long id, bool untracked = false) {
        DataModels.Ledgers.LedgerEntry? entry = await repo.GetById(id, untracked);
        if (entry is null) {
            return null;
        }

        LedgerEntry model = new (entry);

        // The hydrator is picked by the entry's TransactionType; entries with no matching hydrator
        // keep their details as loaded.
        if (hydrators.TryGetValue(entry.TransactionType, out ILedgerEntryHydrator? hydrator)) {
            //Has a custom provider
            await hydrator.Hydrate(model);
        }

        // Falls back to the loaded details, already ordered by LineNum in the repository, only
        // when no hydrator filled Details.
        if (model.Details is null && entry.Details is not null) {
            model.Details = entry.Details;
        }


        // Modified marks a loaded entry as existing, so validation treats it as an update rather
        // than a new entry.
        return new LedgerEntryResult() { State = EntityState.Modified, Data = model };
    }

    public Task<LedgerEntryResult> New(LedgerEntry ledgerEntry) {
        // Zero means unassigned, so only the entry and its debit and credit details get new ids
        // here; lines in Details get theirs in Save.
        if (ledgerEntry.Id == 0) { ledgerEntry.Id = idGenerator.CreateId(); }
        if (ledgerEntry.CreditDetail is { Id: 0 }) { ledgerEntry.CreditDetail.Id = idGenerator.CreateId(); }
        if (ledgerEntry.DebitDetail is { Id: 0 }) { ledgerEntry.DebitDetail.Id = idGenerator.CreateId(); }
        // Only stages the wrapped data entry; nothing reaches the database until Save.
        repo.Add(ledgerEntry.Entry);
        return Task.FromResult(new LedgerEntryResult() { State = EntityState.Added, Data = ledgerEntry });
    }

    public async Task<LedgerEntryValidateResult> Validate(LedgerEntryResult ledgerEntryResult) {
        // The context comes from the result itself, so its state (Added from New, Modified from
        // GetById) drives which rules apply.
        ValidationResultList validation = await Validate(entryValidateMapper.Map(ledgerEntryResult.Data),
            ledgerEntryResult.GenerateValidationContext());

        // Data is set to null when invalid, which Save checks before writing anything.
        return new LedgerEntryValidateResult() {
            Data = validation.IsValid ? ledgerEntryResult.Data : null,
            Result = ledgerEntryResult,
            Validation = validation
        };
    }

    /// <summary>
    /// For a bare model with no result: isNew picks the Added state, otherwise Modified.
    /// </summary>
    public async Task<ValidateResult> Validate(LedgerEntry ledgerEntry, bool isNew = false) {
        var validationResult = await Validate(entryValidateMapper.Map(ledgerEntry), new LedgerEntryValidationContext() {
            State = isNew ? EntityState.Added : EntityState.Modified
        });

        return new ValidateResult(validationResult);
    }

    /// <summary>
    /// Validates the header first, then attaches child results. Debit and credit share a context
    /// holding only the entry, while each line in Details gets a context with the whole list so
    /// rules can compare lines. Every line is added under the same "Details" key, one child per
    /// line in list order.
    /// </summary>
    private async Task<ValidationResultList> Validate(API.Validation.Models.LedgerEntryValidate entry, LedgerEntryValidationContext context) {
        ValidationResultList validationResult = await entryValidationService.Validate(entry, context);

        LedgerEntryDetailValidationContext debitCreditDetailContext = new() {
            Entry = entry,
        };

        if (entry.CreditDetail is not null) {
            var detailValidation = await detailValidationService.Validate(entry.CreditDetail, debitCreditDetailContext);
            validationResult.AddChild("CreditDetail", new LedgerEntryDebitCreditDetailValidateResult() { Validation = detailValidation });
        }

        if (entry.DebitDetail is not null) {
            var detailValidation = await detailValidationService.Validate(entry.DebitDetail, debitCreditDetailContext);
            validationResult.AddChild("DebitDetail", new LedgerEntryDebitCreditDetailValidateResult() { Validation = detailValidation });
        }


        // Without a Details list only the header, debit and credit results are returned.
        if (entry.Details is null) {
            return validationResult;
        }

        LedgerEntryDetailValidationContext detailsContext = new() {
            Entry = entry,
            Details = entry.Details
        };

        foreach (var detail in entry.Details) {
            var detailValidation = await detailValidationService.Validate(detail, detailsContext);
            validationResult.AddChild("Details", new LedgerEntryDetailValidateResult() { Validation = detailValidation });
        }

        return validationResult;
    }

    public async Task<LedgerEntrySaveResult> ValidateAndSave(LedgerEntryResult ledgerEntryResult) {
        var validateResult = await Validate(ledgerEntryResult);
        return await Save(validateResult);
    }

    public async Task<LedgerEntrySaveResult> Save(LedgerEntryValidateResult ledgerEntryResult) {
        // An invalid or data-less result comes back unchanged and nothing is staged or saved.
        if (!ledgerEntryResult.IsValid || ledgerEntryResult.Data is null)
            return LedgerEntrySaveResult.FromValidateResult(ledgerEntryResult);

        DataModels.Ledgers.LedgerEntry entry = ledgerEntryResult.Data.Entry;

        //If Hydrator, LedgerEntryDetails will have been assigned to Entry Before Save
        if (hydrators.TryGetValue(entry.TransactionType, out ILedgerEntryHydrator? hydrator)) {
            await hydrator.Dehydrate(ledgerEntryResult.Data);
        } else {
            // With no hydrator, the model's Details list replaces the entry's details as it
            // stands.
            entry.Details = ledgerEntryResult.Data.Details;
        }

        // Renumbers lines by list order, overwriting earlier numbers: three details get LineNum 0,
        // 1 and 2, and each is pointed at the entry's Id. Only lines with Id 0 get a new id and
        // are staged through detailRepo; lines that already have an id are not staged here.
        if (entry.Details is not null) {
            int num = 0;
            foreach (var detail in entry.Details) {
                detail.LedgerEntryId = entry.Id;
                detail.LineNum = num++;
                if (detail.Id == 0) {
                    detail.Id = idGenerator.CreateId();
                    detailRepo.Add(detail);
                }
            }
        }

        // Empty optional party ids are turned into null so they are stored as null rather than as
        // empty strings.
        if (entry.VendorId == "") entry.VendorId = null;
        if (entry.CustomerId == "") entry.CustomerId = null;
        if (entry.NameId == "") entry.NameId = null;
        if (entry.EmployeeId == "") entry.EmployeeId = null;

        // The returned save result is built from the validation result, not from whether any rows
        // were written.
        await repo.Save(entry);

        return LedgerEntrySaveResult.FromValidateResult(ledgerEntryResult);
    }

    public async Task<DeleteResult> Delete(LedgerEntryResult ledgerEntryResult) {
        // Validating with the Deleted state lets rules block a deletion before anything is
        // removed.
        LedgerEntryValidationContext context = new() {
            State = EntityState.Deleted
        };
        
        var entry = entryValidateMapper.Map(ledgerEntryResult.Data);

        ValidationResultList validationResult = await Validate(entry, context);

        bool deleted = false;

        if (validationResult.IsValid) {
            // deleted stays false when validation fails, and the repository also returns false for
            // an entry its context is not tracking.
            deleted = await repo.Delete(ledgerEntryResult.Data.Entry!);
        }

        return new DeleteResult(validationResult, deleted);
    }

    public IQueryable<LedgerEntrySummary> GetQueryable() {
        // The projection runs as part of the untracked database query, so only header columns are
        // read and no details are loaded.
        return repo.GetQueryable(true).Select(e => new LedgerEntrySummary() {
            Id = e.Id,
            Date = e.Date,
            PayPeriodEnd = e.PayPeriodEnd,
            TransactionType = e.TransactionType,
            SequenceId = e.SequenceId,
            CheckNumber = e.CheckNumber,
            ExternalId = e.ExternalId,
            Status = e.Status,
            VendorId = e.VendorId,
            CustomerId = e.CustomerId,
            EmployeeId = e.EmployeeId,
            NameId = e.NameId,
            Memo = e.Memo,
            UpdatedBy = e.UpdatedBy,
            ValidRange = e.ValidRange
        });
    }

    #endregion
}
