using System.Net.WebSockets;
using System.Text;
using System.Text.Json;

namespace CalvaTra.Tests.Companies;

/// <summary>
/// A GraphQL subscription over the program's WebSocket endpoint (graphql-transport-ws), signed in
/// with a bearer token.
/// </summary>
public sealed class GraphQLSubscription : IAsyncDisposable
{
    private readonly WebSocket socket;

    private GraphQLSubscription(WebSocket socket)
    {
        this.socket = socket;
    }

    public static async Task<GraphQLSubscription> StartAsync(AppFixture app, string query, string token)
    {
        app.CreateClient();
        var client = app.Server.CreateWebSocketClient();
        client.SubProtocols.Add("graphql-transport-ws");
        client.ConfigureRequest = request => request.Headers.Authorization = $"Bearer {token}";
        var socket = await client.ConnectAsync(new Uri(app.Server.BaseAddress, "graphql"), CancellationToken.None);
        var subscription = new GraphQLSubscription(socket);
        await subscription.SendAsync(new { type = "connection_init", payload = new { } });
        Assert.Equal("connection_ack", (await subscription.ReceiveAsync(TimeSpan.FromSeconds(10))).GetProperty("type").GetString());
        await subscription.SendAsync(new { id = "1", type = "subscribe", payload = new { query } });
        // The server answers a subscribe only when an event arrives: give it a moment to listen.
        await Task.Delay(500);
        return subscription;
    }

    /// <summary>
    /// The data of the next event that matches, waiting at most the given time.
    /// </summary>
    public async Task<JsonElement> NextAsync(Func<JsonElement, bool> match, TimeSpan timeout)
    {
        var end = DateTime.UtcNow + timeout;
        while (true)
        {
            var message = await ReceiveAsync(end - DateTime.UtcNow);
            var type = message.GetProperty("type").GetString();
            if (type == "ping")
            {
                await SendAsync(new { type = "pong" });
                continue;
            }
            Assert.True(type == "next", message.ToString());
            var payload = message.GetProperty("payload");
            Assert.False(payload.TryGetProperty("errors", out var errors), errors.ToString());
            var data = payload.GetProperty("data");
            if (match(data))
            {
                return data;
            }
        }
    }

    private async Task SendAsync(object message)
    {
        await socket.SendAsync(JsonSerializer.SerializeToUtf8Bytes(message), WebSocketMessageType.Text, true, CancellationToken.None);
    }

    private async Task<JsonElement> ReceiveAsync(TimeSpan timeout)
    {
        using var cancel = new CancellationTokenSource(timeout > TimeSpan.Zero ? timeout : TimeSpan.Zero);
        var buffer = new byte[64 * 1024];
        using var text = new MemoryStream();
        WebSocketReceiveResult result;
        do
        {
            result = await socket.ReceiveAsync(buffer, cancel.Token);
            text.Write(buffer, 0, result.Count);
        }
        while (!result.EndOfMessage);
        return JsonDocument.Parse(Encoding.UTF8.GetString(text.ToArray())).RootElement;
    }

    /// <summary>
    /// Sends the closing message, which ends the server's read loop; a socket aborted on the test
    /// server leaves that loop reading the disposed socket without end, taking a processor.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (socket.State is WebSocketState.Open or WebSocketState.CloseReceived)
        {
            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
        }
        socket.Dispose();
    }
}
