namespace CalvaTra.API.Validation.Models
{
    /// <summary>
    /// A print channel as its validators see it.
    /// </summary>
    public class PrintChannelValidate : IValidatableModel
    {
        public int? Id { get; set; }
        public string? Name { get; set; }
    }
}
