/*
 * Serves as the entity id serializer for the Galaxy client, yet it recognizes no type. Parse reads
 * __typename and then throws NotSupportedException for any value, and Format throws for any id.
 */
using System;
using System.Text.Json;
using StrawberryShake;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    /// <summary>
    /// The Galaxy operations select no entity types, so no JSON object has an entity id here.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class GalaxyClientEntityIdFactory
        : global::StrawberryShake.IEntityIdSerializer
    {
        public global::StrawberryShake.EntityId Parse(global::System.Text.Json.JsonElement obj)
        {
            // A JSON object without __typename already fails here, before the switch.
            string __typename = obj.GetProperty("__typename").GetString()!;
            return __typename switch
            {
                _ => throw new global::System.NotSupportedException()
            };
        }

        public string Format(global::StrawberryShake.EntityId entityId)
        {
            return entityId.Name switch
            {
                _ => throw new global::System.NotSupportedException()
            };
        }
    }
}
