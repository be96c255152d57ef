namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    /// <summary>
    /// Defines the input value serializer for the <c>CompanyLocalNameInput</c> input
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class CompanyLocalNameInputInputValueFormatter 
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
        public string TypeName => "CompanyLocalNameInput";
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
            if (runtimeValue is null)
            {
                return null!;
            }

            // The value must be the concrete input class and also expose its set flags; any other
            // non-null type ends in an ArgumentException.
            if (runtimeValue is global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyLocalNameInput custom
                && runtimeValue is global::CalvaTra.Core.Modules.Configuration.Galaxy.State.ICompanyLocalNameInputInfo data)
            {
                var resultValue = new global::System.Collections.Generic.List<global::System.Collections.Generic.KeyValuePair<string, object>>();
                // An unset field is omitted, while a field set to null is sent as an explicit
                // null, so callers can tell "leave unchanged" apart from "clear".
                if (data.IsIdSet)
                {
                    resultValue.Add(new global::System.Collections.Generic.KeyValuePair<string, object>("id", FormatId(custom.Id)));
                }

                if (data.IsLocalNameSet)
                {
                    resultValue.Add(new global::System.Collections.Generic.KeyValuePair<string, object>("localName", FormatLocalName(custom.LocalName)));
                }

                if (data.IsLocalIdSet)
                {
                    resultValue.Add(new global::System.Collections.Generic.KeyValuePair<string, object>("localId", FormatLocalId(custom.LocalId)));
                }

                return resultValue;
            }

            throw new global::System.ArgumentException("runtimeValue");
        }
        /// <summary>
        /// Unlike CompanyInfoInput, every field here is optional, so a null value passes through as
        /// null instead of throwing.
        /// </summary>
        private object FormatId(global::System.Guid? input)
        {
            if (input is null)
            {
                return input!;
            }

            return _uUIDFormatter.Format(input)!;
        }
        private object FormatLocalName(string? input)
        {
            if (input is null)
            {
                return input!;
            }

            return _stringFormatter.Format(input)!;
        }
        private object FormatLocalId(global::System.Guid? input)
        {
            if (input is null)
            {
                return input!;
            }

            return _uUIDFormatter.Format(input)!;
        }
    }
}
