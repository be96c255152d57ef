// Stand-in for the StrawberryShake HTTP transport (StrawberryShake.Transport.Http), which no package
// source serves: posts each request as JSON to the named HTTP client's address and reads the JSON
// response.
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text.Json;
using StrawberryShake.Json;

namespace StrawberryShake.Transport.Http
{
    public interface IHttpConnection : IConnection<JsonDocument>
    {
    }

    public class HttpConnection : IHttpConnection
    {
        private readonly Func<HttpClient> _createClient;

        public HttpConnection(Func<HttpClient> createClient)
        {
            _createClient = createClient ?? throw new ArgumentNullException(nameof(createClient));
        }

        /// <summary>
        /// Yields one response: the body the server sent (also with an error status, when it is
        /// JSON), and the exception when the request failed or the status is not a success.
        /// </summary>
        public async IAsyncEnumerable<Response<JsonDocument>> ExecuteAsync(
            OperationRequest request,
            [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            JsonDocument? body = null;
            Exception? exception = null;

            try
            {
                using var client = _createClient();
                using var message = new HttpRequestMessage(HttpMethod.Post, (Uri?)null)
                {
                    Content = new ByteArrayContent(JsonOperationRequestSerializer.Serialize(request))
                };
                message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = "utf-8" };
                message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                using var response = await client.SendAsync(message, cancellationToken).ConfigureAwait(false);
                try
                {
                    await using var stream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
                    body = await JsonDocument.ParseAsync(stream, cancellationToken: cancellationToken).ConfigureAwait(false);
                }
                catch (JsonException) when (!response.IsSuccessStatusCode)
                {
                }

                if (!response.IsSuccessStatusCode)
                {
                    exception = new HttpRequestException(
                        $"The server answered {(int)response.StatusCode} ({response.ReasonPhrase}).",
                        null,
                        response.StatusCode);
                }
            }
            catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
            {
                exception = ex;
            }

            yield return new Response<JsonDocument>(body, exception);
        }
    }
}
