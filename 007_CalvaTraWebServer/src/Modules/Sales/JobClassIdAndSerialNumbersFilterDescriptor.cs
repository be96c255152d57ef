/*
 * Shapes the GraphQL filter input for JobClassIdAndSerialNumbers. It exposes the type as
 * JobClassFilterInput, leaves both string-array fields out of filtering and keeps only JobClassId
 * as a filter field.
 */
using CalvaTra.DataModels.Sales;
using GreenDonut;
using HotChocolate;
using HotChocolate.Data.Filters;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Sales
{
    public class JobClassIdAndSerialNumbersFilterDescriptor : FilterInputType<JobClassIdAndSerialNumbers>
    {
        protected override void Configure(IFilterInputTypeDescriptor<JobClassIdAndSerialNumbers> descriptor)
        {
            descriptor.Name("JobClassFilterInput");
            descriptor
                .Field<string[]>(e => e.SerialNumbers)
                .Ignore(true);
            descriptor
                .Field<string[]>(e => e.LotNumbers)
                .Ignore(true);

            // Clients must filter on "id", not the property name.
            descriptor
                .Field<string>(e => e.JobClassId)
                .Name("id");
        }
    }
}
