/*
 * Builds the entry-level validation model from a LedgerEntry so that validators can check it. The
 * detail list and the separate credit and debit details all go through the injected detail mapper.
 * As with the detail mapper, only the LedgerEntry-to-validate direction is supported, and every
 * other overload throws NotSupportedException.
 */
using System;
using System.Linq;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Modules.Finance.LedgerEntries.Models;
using SolidMapper;

namespace CalvaTra.Core.Modules.Finance.LedgerEntries.Validation.Mappers;

public class LedgerEntryValidateMapper : IMapper<LedgerEntryValidate, LedgerEntry>
{
    /// <summary>
    /// Converts every nested detail, including the standalone credit and debit details.
    /// </summary>
    private readonly LedgerEntryDetailValidateMapper detailMapper;

    public LedgerEntryValidateMapper(LedgerEntryDetailValidateMapper detailMapper)
    {
        this.detailMapper = detailMapper;
    }

    public LedgerEntry Map(LedgerEntryValidate source)
    {
        throw new NotSupportedException();
    }

    public LedgerEntryValidate Map(LedgerEntry source)
    {
        return new LedgerEntryValidate
        {
            Id = source.Id,
            Date = source.Date,
            PayPeriodEnd = source.PayPeriodEnd,
            TransactionType = source.TransactionType,
            SequenceId = source.SequenceId,
            CheckNum = source.CheckNumber,
            ExternalId = source.ExternalId,
            Status = source.Status,
            VendorId = source.VendorId,
            CustomerId = source.CustomerId,
            EmployeeId = source.EmployeeId,
            NameId = source.NameId,
            Details = source.Details?.Select(d => detailMapper.Map(d)).ToList(),
            CreditDetail = source.CreditDetail == null ? null : detailMapper.Map(source.CreditDetail),
            DebitDetail = source.DebitDetail == null ? null : detailMapper.Map(source.DebitDetail),
        };
    }

    public void Map(LedgerEntry source, LedgerEntryValidate target)
    {
        throw new NotSupportedException();
    }

    public void Map(LedgerEntryValidate source, LedgerEntry target)
    {
        throw new NotSupportedException();
    }
}
