/*
 * Turns a ServerInfoInput into the key/value list sent as a GraphQL input object. Initialize must
 * run first, because it resolves the String and CompanyInfoInput formatters by type name and
 * Format relies on them. Format writes a pair only for each property whose setter was called,
 * using the set flags exposed through IServerInfoInputInfo. An unset field is therefore left out
 * of the request rather than sent as null, and a set field holding null throws.
 */
namespace CalvaTra.Core.Modules.Configuration.Galaxy
{
    /// <summary>
    /// Defines the input value serializer for the <c>ServerInfoInput</c> input
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class ServerInfoInputInputValueFormatter 
        : global::StrawberryShake.Serialization.IInputObjectFormatter
    {
        /// <summary>
        /// Both formatters stay null until Initialize runs, so calling Format earlier fails with a
        /// NullReferenceException as soon as a set field is formatted.
        /// </summary>
        private global::StrawberryShake.Serialization.IInputValueFormatter _stringFormatter = default!;
        private global::StrawberryShake.Serialization.IInputValueFormatter _companyInfoInputFormatter = default!;
        /// <summary>
        /// Gets the name of the GraphQL input type this handler can format
        /// </summary>
        public string TypeName => "ServerInfoInput";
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
            _stringFormatter = serializerResolver.GetInputValueFormatter("String");
            _companyInfoInputFormatter = serializerResolver.GetInputValueFormatter("CompanyInfoInput");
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
            // A null input maps to null, so an absent server info passes through without an error.
            if (runtimeValue is null)
            {
                return null!;
            }

            // The same object is viewed twice: as ServerInfoInput for the values, and through the
            // explicit interface for the set flags, which are not public members of the class.
            if (runtimeValue is global::CalvaTra.Core.Modules.Configuration.Galaxy.ServerInfoInput custom
                && runtimeValue is global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IServerInfoInputInfo data)
            {
                var resultValue = new global::System.Collections.Generic.List<global::System.Collections.Generic.KeyValuePair<string, object>>();
                // For example, with only MachineId and Name assigned, the list holds machineId and
                // then name, and version and companies are absent.
                if (data.IsMachineIdSet)
                {
                    resultValue.Add(new global::System.Collections.Generic.KeyValuePair<string, object>("machineId", FormatMachineId(custom.MachineId)));
                }

                if (data.IsVersionSet)
                {
                    resultValue.Add(new global::System.Collections.Generic.KeyValuePair<string, object>("version", FormatVersion(custom.Version)));
                }

                if (data.IsNameSet)
                {
                    resultValue.Add(new global::System.Collections.Generic.KeyValuePair<string, object>("name", FormatName(custom.Name)));
                }

                if (data.IsCompaniesSet)
                {
                    resultValue.Add(new global::System.Collections.Generic.KeyValuePair<string, object>("companies", FormatCompanies(custom.Companies)));
                }

                return resultValue;
            }

            // Any other type is rejected, since only ServerInfoInput carries the flags this
            // formatter needs.
            throw new global::System.ArgumentException("runtimeValue");
        }
        private object FormatMachineId(string input)
        {
            // The setter accepts null and marks the field as set, so a null here means the caller
            // assigned it explicitly. That null is rejected rather than serialized.
            if (input is null)
            {
                throw new global::System.ArgumentNullException(nameof(input));
            }

            return _stringFormatter.Format(input);
        }
        private object FormatVersion(string input)
        {
            if (input is null)
            {
                throw new global::System.ArgumentNullException(nameof(input));
            }

            return _stringFormatter.Format(input);
        }
        private object FormatName(string input)
        {
            if (input is null)
            {
                throw new global::System.ArgumentNullException(nameof(input));
            }

            return _stringFormatter.Format(input);
        }
        private object FormatCompanies(global::System.Collections.Generic.IReadOnlyList<global::CalvaTra.Core.Modules.Configuration.Galaxy.CompanyInfoInput> input)
        {
            if (input is null)
            {
                throw new global::System.ArgumentNullException(nameof(input));
            }

            var input_list = new global::System.Collections.Generic.List<object>();
            // Order is kept, and each company goes through the CompanyInfoInput formatter. An
            // empty list yields an empty list, which still sends the field.
            foreach (var input_elm in input)
            {
                // A single null entry aborts the whole Format call.
                if (input_elm is null)
                {
                    throw new global::System.ArgumentNullException(nameof(input_elm));
                }

                input_list.Add(_companyInfoInputFormatter.Format(input_elm));
            }

            return input_list;
        }
    }
}
