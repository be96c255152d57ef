/*
 * Maps a GraphQL commission input onto a SalespersonCommission model in one direction only. The
 * overload that returns a value builds a new target and fills it through the in-place overload.
 * Both reverse overloads throw NotSupportedException.
 */
using System;
using CalvaTra.DataModels.Salespeople;
using CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL.Inputs;
using SolidMapper;

namespace CalvaTra.WebServer.Modules.Contacts.Salespeople.GraphQL.Mappers
{
    public class SalespersonCommissionInputMapper : IMapper<SalespersonCommissionInput, SalespersonCommission>
    {
        public SalespersonCommission Map(SalespersonCommissionInput source)
        {
            var target = new SalespersonCommission();
            Map(source, target);
            return target;
        }

        public SalespersonCommissionInput Map(SalespersonCommission source)
        {
            throw new NotSupportedException();
        }

        public void Map(SalespersonCommission source, SalespersonCommissionInput target)
        {
            throw new NotSupportedException();
        }

        public void Map(SalespersonCommissionInput source, SalespersonCommission target)
        {
            // A null Category or Rate in the input is stored as an empty string, so neither target
            // field is set to null.
            target.Category = source.Category ?? String.Empty;
            target.Rate = source.Rate ?? String.Empty;
        }
    }
}
