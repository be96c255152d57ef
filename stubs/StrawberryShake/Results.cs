// Stand-in for the StrawberryShake client runtime (StrawberryShake.Core), which no package source
// serves: transport responses, operation results and the base of the generated result builders.
using System.Text.Json;
using StrawberryShake.Json;

namespace StrawberryShake
{
    /// <summary>
    /// One response of a transport: the parsed body, or the exception that stopped it.
    /// </summary>
    public sealed class Response<TBody> : IDisposable where TBody : class
    {
        public Response(TBody? body, Exception? exception, bool isPatch = false, bool hasNext = false)
        {
            Body = body;
            Exception = exception;
            IsPatch = isPatch;
            HasNext = hasNext;
        }

        public TBody? Body { get; }

        public Exception? Exception { get; }

        /// <summary>
        /// True when the body is an incremental part to be merged into the previous result.
        /// </summary>
        public bool IsPatch { get; }

        public bool HasNext { get; }

        public void Dispose()
        {
            if (Body is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
    }

    public interface IClientError
    {
        string Message { get; }

        string? Code { get; }

        Exception? Exception { get; }
    }

    /// <summary>
    /// This stub's error keeps only a message, a code and an exception, while StrawberryShake's
    /// ClientError also carries the error's path, locations and extensions.
    /// </summary>
    public class ClientError : IClientError
    {
        public ClientError(string message, string? code = null, Exception? exception = null)
        {
            Message = message ?? throw new ArgumentNullException(nameof(message));
            Code = code;
            Exception = exception;
        }

        public string Message { get; }

        public string? Code { get; }

        public Exception? Exception { get; }

        public override string ToString() => Code is null ? Message : $"{Code}: {Message}";
    }

    /// <summary>
    /// The parsed data of a result, before the result objects are made from it.
    /// </summary>
    public interface IOperationResultDataInfo
    {
        IReadOnlyCollection<EntityId> EntityIds { get; }

        ulong Version { get; }

        IOperationResultDataInfo WithVersion(ulong version);
    }

    public interface IOperationResultDataFactory
    {
        Type ResultType { get; }

        object Create(IOperationResultDataInfo dataInfo, IEntityStoreSnapshot? snapshot = null);
    }

    public interface IOperationResultDataFactory<out TResultData> : IOperationResultDataFactory
    {
        new TResultData Create(IOperationResultDataInfo dataInfo, IEntityStoreSnapshot? snapshot = null);
    }

    public interface IOperationResult
    {
        object? Data { get; }

        IOperationResultDataInfo? DataInfo { get; }

        IReadOnlyList<IClientError> Errors { get; }
    }

    public interface IOperationResult<out TResultData> : IOperationResult where TResultData : class
    {
        new TResultData? Data { get; }
    }

    public class OperationResult<TResultData> : IOperationResult<TResultData> where TResultData : class
    {
        public OperationResult(
            TResultData? data,
            IOperationResultDataInfo? dataInfo,
            IOperationResultDataFactory<TResultData> dataFactory,
            IReadOnlyList<IClientError>? errors)
        {
            Data = data;
            DataInfo = dataInfo;
            DataFactory = dataFactory ?? throw new ArgumentNullException(nameof(dataFactory));
            Errors = errors ?? Array.Empty<IClientError>();
        }

        public TResultData? Data { get; }

        object? IOperationResult.Data => Data;

        public IOperationResultDataInfo? DataInfo { get; }

        public IOperationResultDataFactory<TResultData> DataFactory { get; }

        public IReadOnlyList<IClientError> Errors { get; }
    }

    public interface IOperationResultBuilder<TResponseBody, TResultData>
        where TResponseBody : class
        where TResultData : class
    {
        IOperationResult<TResultData> Build(Response<TResponseBody> response);
    }

    /// <summary>
    /// Reads the "data" and "errors" of a JSON response; the generated builder parses the data.
    /// </summary>
    public abstract class OperationResultBuilder<TResultData> : IOperationResultBuilder<JsonDocument, TResultData>
        where TResultData : class
    {
        protected abstract IOperationResultDataFactory<TResultData> ResultDataFactory { get; }

        protected abstract IOperationResultDataInfo BuildData(JsonElement obj);

        public IOperationResult<TResultData> Build(Response<JsonDocument> response)
        {
            TResultData? data = null;
            IOperationResultDataInfo? dataInfo = null;
            var errors = new List<IClientError>();

            try
            {
                if (response.Body is not null)
                {
                    var root = response.Body.RootElement;
                    if (root.TryGetProperty("data", out var dataElement) && dataElement.ValueKind == JsonValueKind.Object)
                    {
                        dataInfo = BuildData(dataElement);
                        data = ResultDataFactory.Create(dataInfo);
                    }

                    if (root.TryGetProperty("errors", out var errorsElement))
                    {
                        errors.AddRange(JsonErrorParser.ParseErrors(errorsElement));
                    }
                }
            }
            catch (Exception ex)
            {
                errors.Add(new ClientError(ex.Message, exception: ex));
            }

            if (response.Exception is not null)
            {
                errors.Add(new ClientError(response.Exception.Message, exception: response.Exception));
            }

            return new OperationResult<TResultData>(data, dataInfo, ResultDataFactory, errors);
        }
    }

    /// <summary>
    /// Merges incremental (patch) responses into the response they belong to.
    /// </summary>
    public interface IResultPatcher<TResponseBody> where TResponseBody : class
    {
        void SetResponse(Response<TResponseBody> response);

        Response<TResponseBody> PatchResponse(Response<TResponseBody> response);
    }
}
