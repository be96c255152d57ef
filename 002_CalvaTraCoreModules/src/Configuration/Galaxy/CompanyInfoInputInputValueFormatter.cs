namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    /// <summary>
    /// Defines the input value serializer for the <c>CompanyInfoInput</c> input
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class CompanyInfoInputInputValueFormatter 
        : global::StrawberryShake.Serialization.IInputObjectFormatter
    {
        /// <summary>
        /// Both formatters stay unset until Initialize runs, so calling Format before Initialize
        /// fails on a null field.
        /// </summary>
        private global::StrawberryShake.Serialization.IInputValueFormatter _uUIDFormatter = default!;
        private global::StrawberryShake.Serialization.IInputValueFormatter _stringFormatter = default!;
        /// <summary>
        /// Gets the name of the GraphQL input type this handler can format
        /// </summary>
        public string TypeName => "CompanyInfoInput";
        /// <summary>
        /// Initialize the GraphQL input formatter handler
        /// </summary>
        /// <param name="serializerResolver">
        /// The serializer resolver that can be used to retrieve more input
        /// formatters.
        /// </param>
        public void Initialize(
            global::StrawberryShake.Serialization.ISerializerResolver serializerResolver)
        {
            _uUIDFormatter = serializerResolver.GetInputValueFormatter("UUID");
            _stringFormatter = serializerResolver.GetInputValueFormatter("String");
        }
        /// <summary>
        /// Formats the .NET input value into its serialized form.
        /// </summary>
        /// <param name="runtimeValue">
        /// The .NET input value.
        /// </param>
        /// <returns>
        /// The serialized input value.
        /// </returns>
        public object Format(object runtimeValue)
        {
            // A null input object becomes a null value rather than an error.
            if (runtimeValue is null)
            {
                return null!;
            }

            // The value must be the concrete input class and also expose its set flags through
            // ICompanyInfoInputInfo; any other type ends in an ArgumentException.
            if (runtimeValue is global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyInfoInput custom
                && runtimeValue is global::CalvaTra.Core.Modules.Configuration.Galaxy.State.ICompanyInfoInputInfo data)
            {
                var resultValue = new global::System.Collections.Generic.List<global::System.Collections.Generic.KeyValuePair<string, object>>();
                // Only fields whose setter was called are written, so an unset field is left out
                // of the payload, which differs from sending it as null.
                if (data.IsIdSet)
                {
                    resultValue.Add(new global::System.Collections.Generic.KeyValuePair<string, object>("id", FormatId(custom.Id)));
                }

                if (data.IsNameSet)
                {
                    resultValue.Add(new global::System.Collections.Generic.KeyValuePair<string, object>("name", FormatName(custom.Name)));
                }

                return resultValue;
            }

            // Reached for any non-null value that is not a CompanyInfoInput.
            throw new global::System.ArgumentException("runtimeValue");
        }
        private object FormatId(global::System.Guid input)
        {
            return _uUIDFormatter.Format(input);
        }
        /// <summary>
        /// Name is required here, so a Name set to null throws instead of being sent as null.
        /// </summary>
        private object FormatName(string input)
        {
            if (input is null)
            {
                throw new global::System.ArgumentNullException(nameof(input));
            }

            return _stringFormatter.Format(input);
        }
    }
}
