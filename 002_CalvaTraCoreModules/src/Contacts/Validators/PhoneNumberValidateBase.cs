/*
 * Flags phone numbers stored as bare digits and proposes a punctuated form. Values that are blank,
 * or that are not exactly 7, 10 or 11 digits, pass unchanged, so numbers that are already
 * formatted are accepted. A bare-digit match gives a warning, not an error, and the warning
 * carries one suggestion that rewrites the given field.
 */
using CalvaTra.API.Validation;
using CalvaTra.API.Validation.Models;
using CalvaTra.Core.Lib.Extensions;
using Humanizer;
using System.Text.RegularExpressions;


namespace CalvaTra.Core.Modules.Contacts.Validators
{
    public abstract class PhoneNumberValidateBase
    {
        /// <summary>
        /// Each pattern is anchored and must match the whole string, so "555 1234" and "5551234x"
        /// match none of them.
        /// </summary>
        private static readonly Regex SevenDigits = new(@"^\d{7}$");
        private static readonly Regex TenDigits = new(@"^\d{10}$");
        private static readonly Regex ElevenDigits = new(@"^\d{11}$");

        /// <summary>
        /// field is the key the suggestion writes to, and, humanized to lower case, it is also the
        /// wording of the messages: "HomePhone" gives "home phone".
        /// </summary>
        protected IValidationResult PhoneNumberValidate(string phoneNumber, string field)
        {
            if (!phoneNumber.IsNullOrWhitespace())
            {
                bool isSeven = SevenDigits.IsMatch(phoneNumber);
                bool isTen = TenDigits.IsMatch(phoneNumber);
                bool isEleven = ElevenDigits.IsMatch(phoneNumber);

                if (!isSeven && !isTen && !isEleven)
                    return new ValidationSuccess();

                var suggestions = new List<IValidationSuggestion>();
                var suggestion = "";

                if (isSeven)
                {
                    suggestion = phoneNumber.Insert(3, "-");
                }
                else if(isTen)
                {
                    // Each insert position counts the characters already added: "5551234567"
                    // becomes "(5551234567", then "(555)1234567", then "(555)123-4567".
                    suggestion = phoneNumber
                                            .Insert(0, "(")
                                            .Insert(4, ")")
                                            .Insert(8, "-");
                }
                else if(isEleven)
                {
                    // The first digit is dropped before the 10-digit formatting, so "15551234567"
                    // also becomes "(555)123-4567".
                    suggestion = phoneNumber.Remove(0, 1)
                                            .Insert(0, "(")
                                            .Insert(4, ")")
                                            .Insert(8, "-");
                }

                suggestions.Add(new ValidationSuggestion($"Suggested {field.Humanize(LetterCasing.LowerCase)} number.", "CompanyAdmin", new List<ValidationSuggestionField>
                {
                    new ValidationSuggestionField(field,suggestion)
                }));

                return new ValidationWarning($"Are you sure this is a valid {field.Humanize(LetterCasing.LowerCase)} number?", null, suggestions);

            }

            return new ValidationSuccess();
        }
    }
}
