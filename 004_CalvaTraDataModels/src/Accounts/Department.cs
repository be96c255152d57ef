/*
 * Department record with a numeric id, a code and a name, carrying the validity-range history
 * fields of BaseHistoryModel.
 */
using CalvaTra.DataModels.BaseModels;

namespace CalvaTra.DataModels.Accounts
{
    public class Department : BaseHistoryModel
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
