/*
 * Converts text import fields to dates, decimals and 64-bit integers. A blank or whitespace value
 * gives null for dates and 0 for numbers. Other values are parsed with the current culture, and
 * unparsable text throws FormatException.
 */
using System;

namespace CalvaTra.Core.Lib.Database
{
    public static class StringExtensions
    {
        public static DateTime? ToDate(
            this string s
        )
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return null;
            }
            return Convert.ToDateTime(s);
        }

        public static decimal ToDecimal(
            this string s
        )
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return 0;
            }
            return Convert.ToDecimal(s);
        }

        public static Int64 ToInt64(
            this string s
        )
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return 0;
            }
            // Values outside the Int64 range throw OverflowException; they are not clamped.
            return Convert.ToInt64(s);
        }
    }
}
