using Microsoft.AspNetCore.Authorization;

namespace CalvaTra.Core.Configuration.Authorization.Requirements
{
    /// <summary>
    /// Access of one kind to the records of one legacy record code. A user holds it for a company
    /// through a claim of type "{Action}Record" whose value is "{companyId}/{record}".
    /// </summary>
    public abstract class RecordRequirement : IAuthorizationRequirement
    {
        protected RecordRequirement(char record, string action)
        {
            Record = record;
            Action = action;
        }

        public char Record { get; }
        public string Action { get; }

        public string ClaimType => $"{Action}Record";

        public string ClaimValue(string companyId) => $"{companyId}/{Record}";
    }

    public class AddRecordReq : RecordRequirement
    {
        public AddRecordReq(char record) : base(record, "Add") { }
    }

    public class DeleteRecordReq : RecordRequirement
    {
        public DeleteRecordReq(char record) : base(record, "Delete") { }
    }

    public class ReadRecordReq : RecordRequirement
    {
        public ReadRecordReq(char record) : base(record, "Read") { }
    }

    public class UpdateRecordReq : RecordRequirement
    {
        public UpdateRecordReq(char record) : base(record, "Update") { }
    }

    /// <summary>
    /// Reading the level-one (cost) fields of a record.
    /// </summary>
    public class ReadRecordL1Req : RecordRequirement
    {
        public ReadRecordL1Req(char record) : base(record, "ReadL1") { }
    }

    /// <summary>
    /// Changing the level-one (cost) fields of a record.
    /// </summary>
    public class UpdateRecordL1Req : RecordRequirement
    {
        public UpdateRecordL1Req(char record) : base(record, "UpdateL1") { }
    }
}
