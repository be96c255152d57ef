// Stand-in for the StrawberryShake client runtime (StrawberryShake.Core), which no package source
// serves: the operation description the generated clients build (document, request, strategies).
namespace StrawberryShake
{
    public enum OperationKind
    {
        Query,
        Mutation,
        Subscription
    }

    /// <summary>
    /// How a request is sent; the generated operations send their full document.
    /// </summary>
    public enum RequestStrategy
    {
        Default
    }

    /// <summary>
    /// Where results come from; the clients of this project always go to the network.
    /// </summary>
    public enum ExecutionStrategy
    {
        NetworkOnly
    }

    public interface IDocument
    {
        OperationKind Kind { get; }

        ReadOnlySpan<byte> Body { get; }

        DocumentHash Hash { get; }
    }

    public sealed class DocumentHash
    {
        public DocumentHash(string algorithm, string value)
        {
            Algorithm = algorithm ?? throw new ArgumentNullException(nameof(algorithm));
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string Algorithm { get; }

        public string Value { get; }
    }

    public sealed class OperationRequest
    {
        public OperationRequest(
            string? id,
            string name,
            IDocument document,
            IReadOnlyDictionary<string, object?>? variables = null,
            IReadOnlyDictionary<string, object?>? files = null,
            IReadOnlyDictionary<string, object?>? extensions = null,
            RequestStrategy strategy = RequestStrategy.Default)
        {
            Id = id;
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Document = document ?? throw new ArgumentNullException(nameof(document));
            Variables = variables ?? new Dictionary<string, object?>();
            Files = files ?? new Dictionary<string, object?>();
            Extensions = extensions ?? new Dictionary<string, object?>();
            Strategy = strategy;
        }

        public string? Id { get; }

        public string Name { get; }

        public IDocument Document { get; }

        public IReadOnlyDictionary<string, object?> Variables { get; }

        /// <summary>
        /// Uploads by variable path; the operations of this project carry none.
        /// </summary>
        public IReadOnlyDictionary<string, object?> Files { get; }

        public IReadOnlyDictionary<string, object?> Extensions { get; }

        public RequestStrategy Strategy { get; }
    }

    /// <summary>
    /// An operation that can build its request from formatted variables.
    /// </summary>
    public interface IOperationRequestFactory
    {
        Type ResultType { get; }

        OperationRequest Create(IReadOnlyDictionary<string, object?>? variables);
    }

    /// <summary>
    /// The id of a normalized entity: its GraphQL type name and key value.
    /// </summary>
    public readonly struct EntityId : IEquatable<EntityId>
    {
        public EntityId(string name, object value)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string Name { get; }

        public object Value { get; }

        public bool Equals(EntityId other) => Name == other.Name && Equals(Value, other.Value);

        public override bool Equals(object? obj) => obj is EntityId other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Name, Value);
    }
}
