/*
 * Configures the GraphQL object type for SearchIndexField by adding schema descriptions to its Id
 * and Enabled fields, while its other properties keep HotChocolate's default mapping.
 */
using CalvaTra.Core.Modules.Configuration.Search.Services;
using HotChocolate.Types;

namespace CalvaTra.WebServer.Modules.Configuration.Search
{
    public class SearchIndexFieldDescriptor : ObjectType<SearchIndexField>
    {
        protected override void Configure(IObjectTypeDescriptor<SearchIndexField> descriptor)
        {
            descriptor.Field(f => f.Id).Description("The unique ID of the field including it's parent(s)");
            descriptor.Field(f => f.Enabled).Description(
                "Enabling or disabling a field with children has no effect on the children.");
        }
    }
}
