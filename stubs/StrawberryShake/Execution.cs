// Stand-in for the StrawberryShake client runtime (StrawberryShake.Core), which no package source
// serves: the executors that send a request over a connection and build the results.
using System.Runtime.CompilerServices;

namespace StrawberryShake
{
    /// <summary>
    /// A transport: sends the request and yields each response the server gives for it.
    /// </summary>
    public interface IConnection<TResponseBody> where TResponseBody : class
    {
        IAsyncEnumerable<Response<TResponseBody>> ExecuteAsync(
            OperationRequest request,
            CancellationToken cancellationToken = default);
    }

    public interface IOperationExecutor<TResultData> where TResultData : class
    {
        Task<IOperationResult<TResultData>> ExecuteAsync(
            OperationRequest request,
            CancellationToken cancellationToken = default);

        IObservable<IOperationResult<TResultData>> Watch(
            OperationRequest request,
            ExecutionStrategy? strategy = null);
    }

    /// <summary>
    /// Sends the request over the connection, builds each result and keeps the latest one in the
    /// operation store.
    /// </summary>
    public class OperationExecutor<TResponseBody, TResultData> : IOperationExecutor<TResultData>
        where TResponseBody : class
        where TResultData : class
    {
        private readonly IConnection<TResponseBody> _connection;
        private readonly Func<IOperationResultBuilder<TResponseBody, TResultData>> _resultBuilder;
        private readonly IOperationStore _operationStore;
        private readonly ExecutionStrategy _strategy;

        public OperationExecutor(
            IConnection<TResponseBody> connection,
            Func<IOperationResultBuilder<TResponseBody, TResultData>> resultBuilder,
            IOperationStore operationStore,
            ExecutionStrategy strategy = ExecutionStrategy.NetworkOnly)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            _resultBuilder = resultBuilder ?? throw new ArgumentNullException(nameof(resultBuilder));
            _operationStore = operationStore ?? throw new ArgumentNullException(nameof(operationStore));
            _strategy = strategy;
        }

        public async Task<IOperationResult<TResultData>> ExecuteAsync(
            OperationRequest request,
            CancellationToken cancellationToken = default)
        {
            IOperationResult<TResultData>? result = null;
            await foreach (var response in ExecuteWithStoreAsync(request, cancellationToken).ConfigureAwait(false))
            {
                result = response;
            }

            return result ?? throw new InvalidOperationException($"The server sent no result for {request.Name}.");
        }

        /// <summary>
        /// The strategy argument is ignored here: each subscriber gets only the results of one
        /// network run and then completion, unlike StrawberryShake, whose watch honours the
        /// strategy and keeps pushing the results the operation store holds for the request.
        /// </summary>
        public IObservable<IOperationResult<TResultData>> Watch(
            OperationRequest request,
            ExecutionStrategy? strategy = null)
            => new OperationObservable<TResultData>(ct => ExecuteWithStoreAsync(request, ct));

        private async IAsyncEnumerable<IOperationResult<TResultData>> ExecuteWithStoreAsync(
            OperationRequest request,
            [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            var builder = _resultBuilder();
            await foreach (var response in _connection.ExecuteAsync(request, cancellationToken).ConfigureAwait(false))
            {
                using (response)
                {
                    var result = builder.Build(response);
                    _operationStore.Set(request, result);
                    yield return result;
                }
            }
        }
    }

    /// <summary>
    /// Sends the request over the connection and builds each result, merging incremental parts
    /// into the result they belong to; nothing is stored.
    /// </summary>
    public class StorelessOperationExecutor<TResponseBody, TResultData> : IOperationExecutor<TResultData>
        where TResponseBody : class
        where TResultData : class
    {
        private readonly IConnection<TResponseBody> _connection;
        private readonly Func<IOperationResultBuilder<TResponseBody, TResultData>> _resultBuilder;
        private readonly Func<IResultPatcher<TResponseBody>> _resultPatcher;

        public StorelessOperationExecutor(
            IConnection<TResponseBody> connection,
            Func<IOperationResultBuilder<TResponseBody, TResultData>> resultBuilder,
            Func<IResultPatcher<TResponseBody>> resultPatcher)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            _resultBuilder = resultBuilder ?? throw new ArgumentNullException(nameof(resultBuilder));
            _resultPatcher = resultPatcher ?? throw new ArgumentNullException(nameof(resultPatcher));
        }

        public async Task<IOperationResult<TResultData>> ExecuteAsync(
            OperationRequest request,
            CancellationToken cancellationToken = default)
        {
            IOperationResult<TResultData>? result = null;
            await foreach (var response in ExecuteInternalAsync(request, cancellationToken).ConfigureAwait(false))
            {
                result = response;
            }

            return result ?? throw new InvalidOperationException($"The server sent no result for {request.Name}.");
        }

        public IObservable<IOperationResult<TResultData>> Watch(
            OperationRequest request,
            ExecutionStrategy? strategy = null)
            => new OperationObservable<TResultData>(ct => ExecuteInternalAsync(request, ct));

        private async IAsyncEnumerable<IOperationResult<TResultData>> ExecuteInternalAsync(
            OperationRequest request,
            [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            var builder = _resultBuilder();
            var patcher = _resultPatcher();
            await foreach (var response in _connection.ExecuteAsync(request, cancellationToken).ConfigureAwait(false))
            {
                if (response.IsPatch)
                {
                    using var patched = patcher.PatchResponse(response);
                    response.Dispose();
                    yield return builder.Build(patched);
                }
                else
                {
                    patcher.SetResponse(response);
                    using (response)
                    {
                        yield return builder.Build(response);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the result stream for each subscriber, pushing every result to it; disposing the
    /// subscription stops the stream.
    /// </summary>
    internal sealed class OperationObservable<TResultData> : IObservable<IOperationResult<TResultData>>
        where TResultData : class
    {
        private readonly Func<CancellationToken, IAsyncEnumerable<IOperationResult<TResultData>>> _results;

        public OperationObservable(Func<CancellationToken, IAsyncEnumerable<IOperationResult<TResultData>>> results)
        {
            _results = results;
        }

        public IDisposable Subscribe(IObserver<IOperationResult<TResultData>> observer)
        {
            var subscription = new Subscription();
            _ = Task.Run(() => RunAsync(observer, subscription.Token));
            return subscription;
        }

        private async Task RunAsync(IObserver<IOperationResult<TResultData>> observer, CancellationToken cancellationToken)
        {
            try
            {
                await foreach (var result in _results(cancellationToken).ConfigureAwait(false))
                {
                    observer.OnNext(result);
                }

                observer.OnCompleted();
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
            }
            catch (Exception ex)
            {
                observer.OnError(ex);
            }
        }

        private sealed class Subscription : IDisposable
        {
            private readonly CancellationTokenSource _cancellation = new();

            public CancellationToken Token => _cancellation.Token;

            public void Dispose()
            {
                if (!_cancellation.IsCancellationRequested)
                {
                    _cancellation.Cancel();
                }
            }
        }
    }
}
