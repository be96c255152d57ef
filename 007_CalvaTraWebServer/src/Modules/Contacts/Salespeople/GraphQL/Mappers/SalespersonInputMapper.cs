using System.Collections.Generic;
using System.Linq;
using CalvaTra.DataModels.Salespeople;
using SolidMapper;

namespace CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL.Mappers
{
    /// <summary>
    /// Maps a salesperson input onto a Salesperson entity. Only the input-to-entity direction is
    /// supported.
    /// </summary>
    public class SalespersonInputMapper : IMapper<Inputs.SalespersonInputBase, Salesperson>
    {
        private readonly SalespersonCommissionInputMapper commissionMapper;

        public SalespersonInputMapper(SalespersonCommissionInputMapper commissionMapper)
        {
            this.commissionMapper = commissionMapper;
        }

        public Salesperson Map(Inputs.SalespersonInputBase source)
        {
            var target = new Salesperson();
            Map(source, target);
            return target;
        }

        /// <summary>
        /// Full overwrite: optional strings left null become empty, job numbers zero. A commission
        /// already held for a category is updated in place; categories the input leaves out are
        /// removed.
        /// </summary>
        public void Map(Inputs.SalespersonInputBase source, Salesperson target)
        {
            target.Name = source.Name;
            target.Phone = source.Phone ?? string.Empty;
            target.Extension = source.Extension ?? string.Empty;
            target.UserNumber = source.UserNumber ?? string.Empty;
            target.Custom = source.Custom ?? string.Empty;
            target.CurrentJob = source.CurrentJob ?? 0;
            target.PrimaryJob = source.PrimaryJob ?? 0;

            var stored = target.Commissions ?? new List<SalespersonCommission>();
            target.Commissions = (source.Commissions ?? new List<Inputs.SalespersonCommissionInput>())
                .Select(input =>
                {
                    var commission = stored.FirstOrDefault(c => c.Category == (input.Category ?? string.Empty))
                        ?? new SalespersonCommission();
                    commissionMapper.Map(input, commission);
                    return commission;
                })
                .ToList();
        }
    }
}
