// Stand-in for the StrawberryShake WebSocket transport (StrawberryShake.Transport.WebSockets), which
// no package source serves: runs subscriptions over a socket with the "graphql-ws" protocol
// (connection_init/connection_ack, start, data/error/complete, stop, connection_terminate).
using System.Buffers;
using System.Globalization;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Text.Json;
using StrawberryShake.Json;

namespace StrawberryShake.Transport.WebSockets
{
    public interface IWebSocketConnection : IConnection<JsonDocument>
    {
    }

    /// <summary>
    /// The settings of a named socket client.
    /// </summary>
    public interface ISocketClient
    {
        /// <summary>
        /// This stub's socket client has only a name and an address, while the StrawberryShake
        /// interface has more members, such as the calls that open and close the socket.
        /// </summary>
        string Name { get; }

        Uri? Uri { get; set; }
    }

    /// <summary>
    /// An open socket on which operations run.
    /// </summary>
    public interface ISession : IAsyncDisposable
    {
        IAsyncEnumerable<Response<JsonDocument>> ExecuteAsync(
            OperationRequest request,
            CancellationToken cancellationToken = default);
    }

    public interface ISessionPool
    {
        Task<ISession> CreateAsync(string name, CancellationToken cancellationToken = default);
    }

    public class WebSocketConnection : IWebSocketConnection
    {
        private readonly Func<CancellationToken, ValueTask<ISession>> _sessionFactory;

        public WebSocketConnection(Func<CancellationToken, ValueTask<ISession>> sessionFactory)
        {
            _sessionFactory = sessionFactory ?? throw new ArgumentNullException(nameof(sessionFactory));
        }

        /// <summary>
        /// Opens a session for the operation and yields every result the server pushes until it
        /// completes; a socket that cannot be opened gives one response with the exception.
        /// </summary>
        public async IAsyncEnumerable<Response<JsonDocument>> ExecuteAsync(
            OperationRequest request,
            [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            ISession? session = null;
            Exception? exception = null;
            try
            {
                session = await _sessionFactory(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
            {
                exception = ex;
            }

            if (session is null)
            {
                yield return new Response<JsonDocument>(null, exception);
                yield break;
            }

            await using (session)
            {
                await foreach (var response in session.ExecuteAsync(request, cancellationToken).ConfigureAwait(false))
                {
                    yield return response;
                }
            }
        }
    }

    /// <summary>
    /// The configuration a client's registration adds for its named socket client.
    /// </summary>
    public sealed class SocketClientConfiguration
    {
        public SocketClientConfiguration(string name, Action<IServiceProvider, ISocketClient> configure)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Configure = configure ?? throw new ArgumentNullException(nameof(configure));
        }

        public string Name { get; }

        public Action<IServiceProvider, ISocketClient> Configure { get; }
    }

    /// <summary>
    /// Opens a configured socket per operation.
    /// </summary>
    public class SessionPool : ISessionPool
    {
        private readonly IServiceProvider _services;
        private readonly IEnumerable<SocketClientConfiguration> _configurations;

        public SessionPool(IServiceProvider services, IEnumerable<SocketClientConfiguration> configurations)
        {
            _services = services ?? throw new ArgumentNullException(nameof(services));
            _configurations = configurations ?? throw new ArgumentNullException(nameof(configurations));
        }

        /// <summary>
        /// Each call here opens a new socket that the session closes when it is disposed, while the
        /// StrawberryShake pool shares one session per client name across operations.
        /// </summary>
        public async Task<ISession> CreateAsync(string name, CancellationToken cancellationToken = default)
        {
            var session = new WebSocketSession(name);
            try
            {
                foreach (var configuration in _configurations.Where(c => c.Name == name))
                {
                    configuration.Configure(_services, session);
                }

                await session.OpenAsync(cancellationToken).ConfigureAwait(false);
                return session;
            }
            catch
            {
                await session.DisposeAsync().ConfigureAwait(false);
                throw;
            }
        }
    }

    internal sealed class WebSocketSession : ISession, ISocketClient
    {
        private const string Protocol = "graphql-ws";

        private readonly ClientWebSocket _socket = new();
        private int _lastOperationId;

        public WebSocketSession(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public Uri? Uri { get; set; }

        public async Task OpenAsync(CancellationToken cancellationToken)
        {
            if (Uri is null)
            {
                throw new InvalidOperationException($"The socket client {Name} has no address.");
            }

            _socket.Options.AddSubProtocol(Protocol);
            await _socket.ConnectAsync(Uri, cancellationToken).ConfigureAwait(false);
            await SendAsync(writer =>
            {
                writer.WriteString("type", "connection_init");
                writer.WriteStartObject("payload");
                writer.WriteEndObject();
            }, cancellationToken).ConfigureAwait(false);

            while (true)
            {
                using var message = await ReceiveAsync(cancellationToken).ConfigureAwait(false);
                var type = message?.RootElement.GetPropertyOrNull("type")?.GetString();
                switch (type)
                {
                    case "connection_ack":
                        return;
                    case "ka":
                        continue;
                    default:
                        throw new InvalidOperationException(
                            $"The server did not accept the connection: {message?.RootElement.GetRawText() ?? "the socket was closed"}.");
                }
            }
        }

        public async IAsyncEnumerable<Response<JsonDocument>> ExecuteAsync(
            OperationRequest request,
            [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            var id = Interlocked.Increment(ref _lastOperationId).ToString(CultureInfo.InvariantCulture);
            await SendAsync(writer =>
            {
                writer.WriteString("id", id);
                writer.WriteString("type", "start");
                writer.WritePropertyName("payload");
                JsonOperationRequestSerializer.WriteRequest(writer, request);
            }, cancellationToken).ConfigureAwait(false);

            while (true)
            {
                using var message = await ReceiveAsync(cancellationToken).ConfigureAwait(false);
                if (message is null)
                {
                    yield break;
                }

                var root = message.RootElement;
                var type = root.GetPropertyOrNull("type")?.GetString();
                if (type == "ka" || (root.GetPropertyOrNull("id")?.GetString() is { } messageId && messageId != id))
                {
                    continue;
                }

                switch (type)
                {
                    case "data":
                        yield return new Response<JsonDocument>(
                            JsonDocument.Parse(root.GetProperty("payload").GetRawText()),
                            null);
                        break;
                    case "error":
                    case "connection_error":
                        yield return new Response<JsonDocument>(
                            null,
                            new InvalidOperationException($"The server refused the operation {request.Name}: {root.GetPropertyOrNull("payload")?.GetRawText()}"));
                        yield break;
                    case "complete":
                        yield break;
                }
            }
        }

        /// <summary>
        /// Ends the protocol and closes the socket when it is still open.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (_socket.State == WebSocketState.Open)
            {
                using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                try
                {
                    await SendAsync(writer => writer.WriteString("type", "connection_terminate"), timeout.Token).ConfigureAwait(false);
                    await _socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, timeout.Token).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is WebSocketException or OperationCanceledException)
                {
                }
            }

            _socket.Dispose();
        }

        private async Task SendAsync(Action<Utf8JsonWriter> writeFields, CancellationToken cancellationToken)
        {
            var buffer = new ArrayBufferWriter<byte>();
            using (var writer = new Utf8JsonWriter(buffer))
            {
                writer.WriteStartObject();
                writeFields(writer);
                writer.WriteEndObject();
            }

            await _socket.SendAsync(buffer.WrittenMemory, WebSocketMessageType.Text, true, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The next message, or null once the server has closed the socket.
        /// </summary>
        private async Task<JsonDocument?> ReceiveAsync(CancellationToken cancellationToken)
        {
            var buffer = new ArrayBufferWriter<byte>();
            while (true)
            {
                var result = await _socket.ReceiveAsync(buffer.GetMemory(4096), cancellationToken).ConfigureAwait(false);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    return null;
                }

                buffer.Advance(result.Count);
                if (result.EndOfMessage)
                {
                    return JsonDocument.Parse(buffer.WrittenMemory);
                }
            }
        }
    }
}
