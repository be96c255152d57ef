namespace CalvaTra.API.Validation
{
    /// <summary>
    /// Base of the validation contexts; State tells the validators what is happening to the
    /// entity.
    /// </summary>
    public class ValidationContext : IValidationContext
    {
        public EntityState State { get; set; }
    }
}
