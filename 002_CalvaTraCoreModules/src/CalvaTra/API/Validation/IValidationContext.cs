/*
 * Gives validators the state of the entity they are checking.
 */
namespace CalvaTra.API.Validation
{
    public interface IValidationContext
    {
        EntityState State { get; }
    }
}
