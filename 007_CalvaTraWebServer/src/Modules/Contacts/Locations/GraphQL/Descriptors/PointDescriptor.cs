using HotChocolate.Types;
using NetTopologySuite.Geometries;

namespace CalvaTra.WebServer.Modules.Contacts.Locations.GraphQL.Descriptors
{
    /// <summary>
    /// A location's coordinates as the schema shows them: X holds the latitude and Y the longitude.
    /// </summary>
    public class PointDescriptor : ObjectType<Point>
    {
        protected override void Configure(IObjectTypeDescriptor<Point> descriptor)
        {
            descriptor.BindFieldsExplicitly();
            descriptor.Field(p => p.X);
            descriptor.Field(p => p.Y);
        }
    }
}
