/*
 * Turns a stored ledger entry detail into the validation model that detail-level validators
 * inspect. Only the direction from LedgerEntryDetail to LedgerEntryDetailValidate is implemented.
 * The other three overloads throw NotSupportedException, so callers may use this mapper only to
 * build validation input.
 */
using System;
using CalvaTra.API.Validation.Models;
using CalvaTra.DataModels.Ledgers;
using SolidMapper;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Mappers;

public class LedgerEntryDetailValidateMapper : IMapper<LedgerEntryDetailValidate, LedgerEntryDetail>
{
    public LedgerEntryDetail Map(LedgerEntryDetailValidate source)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Copies each property one to one into a fresh object. There is no null guard, so a null
    /// source throws NullReferenceException, and callers such as LedgerEntryValidateMapper check
    /// for null before calling.
    /// </summary>
    public LedgerEntryDetailValidate Map(LedgerEntryDetail source)
    {
        return new LedgerEntryDetailValidate
        {
            Id = source.Id,
            LedgerEntryId = source.LedgerEntryId,
            LineNum = source.LineNum,
            GlAccountId = source.GlAccountId,
            DepartmentId = source.DepartmentId,
            LocationId = source.LocationId,
            JobId = source.JobId,
            BillId = source.BillId,
            SerialNumberId = source.SerialNumberId,
            PayrollCategoryId = source.PayrollCategoryId,
            DebitAmount = source.DebitAmount,
            CreditAmount = source.CreditAmount,
            Quantity = source.Quantity,
            Unit = source.Unit,
            Price = source.Price,
            Comment = source.Comment,
            Tags = source.Tags,
            BankStatementId = source.BankStatementId,
            IsInternal = source.IsInternal,
        };
    }

    public void Map(LedgerEntryDetail source, LedgerEntryDetailValidate target)
    {
        throw new NotSupportedException();
    }

    public void Map(LedgerEntryDetailValidate source, LedgerEntryDetail target)
    {
        throw new NotSupportedException();
    }
}
