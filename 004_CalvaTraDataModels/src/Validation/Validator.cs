/*
 * A validator setting with a Guid key, the entity and field it names, a text configuration, a
 * description and a disabled flag.
 */
using System;

namespace CalvaTra.DataModels.Validation
{
    public class Validator : BaseModel
    {
        public Guid Id { get; set; }
        public string? ValidatorId { get; set; }
        public string? Entity { get; set; }
        public string? Field { get; set; }
        public string? Description { get; set; }
        public string? Configuration { get; set; }
        public bool Disabled { get; set; }
    }
}
