// Stand-in for the StrawberryShake client runtime (StrawberryShake.Core), which no package source
// serves: the entity and operation stores and the store accessor of a generated client.
using System.Collections.Concurrent;
using System.Text.Json;
using StrawberryShake.Json;

namespace StrawberryShake
{
    public interface IEntityStoreSnapshot
    {
        ulong Version { get; }
    }

    /// <summary>
    /// Normalized entities of the results; the schemas of this project's clients declare none, so
    /// the store holds its empty first snapshot.
    /// </summary>
    public interface IEntityStore
    {
        IEntityStoreSnapshot CurrentSnapshot { get; }
    }

    public class EntityStore : IEntityStore
    {
        public IEntityStoreSnapshot CurrentSnapshot { get; } = new Snapshot(0);

        private sealed class Snapshot : IEntityStoreSnapshot
        {
            public Snapshot(ulong version)
            {
                Version = version;
            }

            public ulong Version { get; }
        }
    }

    /// <summary>
    /// Turns a JSON object into the id of the entity it describes, and back.
    /// </summary>
    public interface IEntityIdSerializer
    {
        EntityId Parse(JsonElement obj);

        string Format(EntityId entityId);
    }

    /// <summary>
    /// Keeps the latest result of each request (operation and variables).
    /// </summary>
    public interface IOperationStore
    {
        void Set<TResultData>(OperationRequest request, IOperationResult<TResultData> result) where TResultData : class;
    }

    public class OperationStore : IOperationStore
    {
        private readonly ConcurrentDictionary<string, IOperationResult> _results = new();

        public OperationStore(IEntityStore entityStore)
        {
            ArgumentNullException.ThrowIfNull(entityStore);
        }

        public void Set<TResultData>(OperationRequest request, IOperationResult<TResultData> result) where TResultData : class
            => _results[JsonOperationRequestSerializer.Key(request)] = result;
    }

    public interface IStoreAccessor
    {
        IOperationStore OperationStore { get; }

        IEntityStore EntityStore { get; }

        IEntityIdSerializer EntityIdSerializer { get; }

        IOperationRequestFactory GetOperationRequestFactory(Type resultType);

        IOperationResultDataFactory GetOperationResultDataFactory(Type resultType);
    }

    /// <summary>
    /// Gives access to a client's stores and to its operations by result type.
    /// </summary>
    public class StoreAccessor : IStoreAccessor
    {
        private readonly IReadOnlyList<IOperationRequestFactory> _requestFactories;
        private readonly IReadOnlyList<IOperationResultDataFactory> _resultDataFactories;

        public StoreAccessor(
            IOperationStore operationStore,
            IEntityStore entityStore,
            IEntityIdSerializer entityIdSerializer,
            IEnumerable<IOperationRequestFactory> requestFactories,
            IEnumerable<IOperationResultDataFactory> resultDataFactories)
        {
            OperationStore = operationStore ?? throw new ArgumentNullException(nameof(operationStore));
            EntityStore = entityStore ?? throw new ArgumentNullException(nameof(entityStore));
            EntityIdSerializer = entityIdSerializer ?? throw new ArgumentNullException(nameof(entityIdSerializer));
            _requestFactories = requestFactories.ToList();
            _resultDataFactories = resultDataFactories.ToList();
        }

        public IOperationStore OperationStore { get; }

        public IEntityStore EntityStore { get; }

        public IEntityIdSerializer EntityIdSerializer { get; }

        public IOperationRequestFactory GetOperationRequestFactory(Type resultType)
            => _requestFactories.FirstOrDefault(f => f.ResultType == resultType)
                ?? throw new ArgumentException($"No operation gives results of type {resultType}.", nameof(resultType));

        public IOperationResultDataFactory GetOperationResultDataFactory(Type resultType)
            => _resultDataFactories.FirstOrDefault(f => f.ResultType == resultType)
                ?? throw new ArgumentException($"No result factory makes results of type {resultType}.", nameof(resultType));
    }
}
