namespace CalvaTra.WebServer.Modules.Configuration.DocumentGeneration.Models
{
    /// <summary>
    /// A document an enabled generator produces for one transaction of an entity.
    /// </summary>
    public class DocumentInfoResult
    {
        public string EntityId { get; set; }
        public string GeneratorId { get; set; }
        public string TransactionId { get; set; }
    }
}
