// Stand-in for the StrawberryShake client runtime (StrawberryShake.Core), which no package source
// serves: the serializers of the GraphQL scalars and the resolver the generated code asks for them
// by type name.
using System.Globalization;
using System.Text.Json;
using System.Xml;

namespace StrawberryShake.Serialization
{
    public interface ISerializer
    {
        /// <summary>
        /// The GraphQL type this serializer handles.
        /// </summary>
        string TypeName { get; }
    }

    /// <summary>
    /// Turns a value read from a response into its .NET value.
    /// </summary>
    public interface ILeafValueParser<in TSerialized, out TRuntime> : ISerializer
    {
        TRuntime Parse(TSerialized serializedValue);
    }

    /// <summary>
    /// Turns a .NET variable value into the value sent to the server.
    /// </summary>
    public interface IInputValueFormatter : ISerializer
    {
        object? Format(object? runtimeValue);
    }

    /// <summary>
    /// Formats an input object; it takes the formatters of its fields from the resolver.
    /// </summary>
    public interface IInputObjectFormatter : IInputValueFormatter
    {
        void Initialize(ISerializerResolver serializerResolver);
    }

    public interface ISerializerResolver
    {
        ILeafValueParser<TSerialized, TRuntime> GetLeafValueParser<TSerialized, TRuntime>(string typeName);

        IInputValueFormatter GetInputValueFormatter(string typeName);
    }

    public class SerializerResolver : ISerializerResolver
    {
        private readonly Dictionary<string, ISerializer> _serializers = new(StringComparer.Ordinal);

        /// <summary>
        /// A later serializer of a type name replaces an earlier one; the input object formatters
        /// are initialized once all are known.
        /// </summary>
        public SerializerResolver(IEnumerable<ISerializer> serializers)
        {
            ArgumentNullException.ThrowIfNull(serializers);
            foreach (var serializer in serializers)
            {
                _serializers[serializer.TypeName] = serializer;
            }

            foreach (var formatter in _serializers.Values.OfType<IInputObjectFormatter>())
            {
                formatter.Initialize(this);
            }
        }

        public ILeafValueParser<TSerialized, TRuntime> GetLeafValueParser<TSerialized, TRuntime>(string typeName)
        {
            if (_serializers.TryGetValue(typeName, out var serializer) && serializer is ILeafValueParser<TSerialized, TRuntime> parser)
            {
                return parser;
            }

            throw new ArgumentException($"No parser from {typeof(TSerialized)} to {typeof(TRuntime)} is registered for the type {typeName}.", nameof(typeName));
        }

        public IInputValueFormatter GetInputValueFormatter(string typeName)
        {
            if (_serializers.TryGetValue(typeName, out var serializer) && serializer is IInputValueFormatter formatter)
            {
                return formatter;
            }

            throw new ArgumentException($"No input formatter is registered for the type {typeName}.", nameof(typeName));
        }
    }

    public abstract class ScalarSerializer<TSerialized, TRuntime> : ILeafValueParser<TSerialized, TRuntime>, IInputValueFormatter
    {
        protected ScalarSerializer(string typeName)
        {
            TypeName = typeName ?? throw new ArgumentNullException(nameof(typeName));
        }

        public string TypeName { get; }

        public abstract TRuntime Parse(TSerialized serializedValue);

        public object? Format(object? runtimeValue)
        {
            if (runtimeValue is null)
            {
                return null;
            }

            if (runtimeValue is TRuntime value)
            {
                return Format(value);
            }

            throw new ArgumentException($"{TypeName} values are {typeof(TRuntime)}, not {runtimeValue.GetType()}.", nameof(runtimeValue));
        }

        protected abstract TSerialized Format(TRuntime runtimeValue);
    }

    /// <summary>
    /// A scalar read and sent as the same .NET value.
    /// </summary>
    public abstract class ScalarSerializer<TValue> : ScalarSerializer<TValue, TValue>
    {
        protected ScalarSerializer(string typeName) : base(typeName)
        {
        }

        public override TValue Parse(TValue serializedValue) => serializedValue;

        protected override TValue Format(TValue runtimeValue) => runtimeValue;
    }

    public class StringSerializer : ScalarSerializer<string>
    {
        public StringSerializer(string typeName = "String") : base(typeName)
        {
        }
    }

    public class IdSerializer : ScalarSerializer<string>
    {
        public IdSerializer(string typeName = "ID") : base(typeName)
        {
        }
    }

    public class BooleanSerializer : ScalarSerializer<bool>
    {
        public BooleanSerializer(string typeName = "Boolean") : base(typeName)
        {
        }
    }

    public class ByteSerializer : ScalarSerializer<byte>
    {
        public ByteSerializer(string typeName = "Byte") : base(typeName)
        {
        }
    }

    public class ShortSerializer : ScalarSerializer<short>
    {
        public ShortSerializer(string typeName = "Short") : base(typeName)
        {
        }
    }

    public class IntSerializer : ScalarSerializer<int>
    {
        public IntSerializer(string typeName = "Int") : base(typeName)
        {
        }
    }

    public class LongSerializer : ScalarSerializer<long>
    {
        public LongSerializer(string typeName = "Long") : base(typeName)
        {
        }
    }

    public class FloatSerializer : ScalarSerializer<double>
    {
        public FloatSerializer(string typeName = "Float") : base(typeName)
        {
        }
    }

    public class DecimalSerializer : ScalarSerializer<decimal>
    {
        public DecimalSerializer(string typeName = "Decimal") : base(typeName)
        {
        }
    }

    public class UrlSerializer : ScalarSerializer<string, Uri>
    {
        public UrlSerializer(string typeName = "URL") : base(typeName)
        {
        }

        public override Uri Parse(string serializedValue) => new Uri(serializedValue, UriKind.RelativeOrAbsolute);

        protected override string Format(Uri runtimeValue) => runtimeValue.ToString();
    }

    public class UUIDSerializer : ScalarSerializer<string, Guid>
    {
        public UUIDSerializer(string typeName = "UUID") : base(typeName)
        {
        }

        public override Guid Parse(string serializedValue) => Guid.Parse(serializedValue);

        /// <summary>
        /// The format is fixed to "D" here, while the StrawberryShake UUID serializer takes the
        /// format as a constructor argument.
        /// </summary>
        protected override string Format(Guid runtimeValue) => runtimeValue.ToString("D");
    }

    /// <summary>
    /// ISO 8601 date and time with its offset.
    /// </summary>
    public class DateTimeSerializer : ScalarSerializer<string, DateTimeOffset>
    {
        public DateTimeSerializer(string typeName = "DateTime") : base(typeName)
        {
        }

        public override DateTimeOffset Parse(string serializedValue)
            => DateTimeOffset.Parse(serializedValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

        protected override string Format(DateTimeOffset runtimeValue)
            => runtimeValue.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
    }

    public class DateSerializer : ScalarSerializer<string, DateTime>
    {
        public DateSerializer(string typeName = "Date") : base(typeName)
        {
        }

        public override DateTime Parse(string serializedValue)
            => DateTime.ParseExact(serializedValue, "yyyy-MM-dd", CultureInfo.InvariantCulture);

        protected override string Format(DateTime runtimeValue)
            => runtimeValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Bytes as Base64 text.
    /// </summary>
    public class ByteArraySerializer : ScalarSerializer<string, byte[]>
    {
        public ByteArraySerializer(string typeName = "ByteArray") : base(typeName)
        {
        }

        public override byte[] Parse(string serializedValue) => Convert.FromBase64String(serializedValue);

        protected override string Format(byte[] runtimeValue) => Convert.ToBase64String(runtimeValue);
    }

    /// <summary>
    /// ISO 8601 durations (P1DT2H).
    /// </summary>
    public class TimeSpanSerializer : ScalarSerializer<string, TimeSpan>
    {
        public TimeSpanSerializer(string typeName = "TimeSpan") : base(typeName)
        {
        }

        /// <summary>
        /// Only ISO 8601 durations are read and written here, while the StrawberryShake TimeSpan
        /// serializer also takes a format argument that selects .NET time span text instead.
        /// </summary>
        public override TimeSpan Parse(string serializedValue) => XmlConvert.ToTimeSpan(serializedValue);

        protected override string Format(TimeSpan runtimeValue) => XmlConvert.ToString(runtimeValue);
    }

    /// <summary>
    /// Any JSON value, kept as a document.
    /// </summary>
    public class JsonSerializer : ScalarSerializer<JsonElement, JsonDocument>
    {
        public JsonSerializer(string typeName = "JSON") : base(typeName)
        {
        }

        public override JsonDocument Parse(JsonElement serializedValue) => JsonDocument.Parse(serializedValue.GetRawText());

        protected override JsonElement Format(JsonDocument runtimeValue) => runtimeValue.RootElement.Clone();
    }
}
