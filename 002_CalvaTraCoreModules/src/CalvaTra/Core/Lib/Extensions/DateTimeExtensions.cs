using System;
using System.Globalization;

namespace CalvaTra.Core.Lib.Extensions
{
    /// <summary>
    /// The first and last day of the week, month, quarter or year of a date. The offset counts
    /// whole periods from the date's own, so StartOfMonth(-1) is the first day of the month
    /// before. The results are dates at midnight; weeks start on the current culture's first day
    /// of the week.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static DateTime StartOfWeek(this DateTime date, int offset = 0)
        {
            var firstDay = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            var diff = (7 + (date.DayOfWeek - firstDay)) % 7;
            return date.Date.AddDays(-diff).AddDays(7 * offset);
        }

        public static DateTime EndOfWeek(this DateTime date, int offset = 0)
        {
            return date.StartOfWeek(offset + 1).AddDays(-1);
        }

        public static DateTime StartOfMonth(this DateTime date, int offset = 0)
        {
            return new DateTime(date.Year, date.Month, 1, 0, 0, 0, date.Kind).AddMonths(offset);
        }

        public static DateTime EndOfMonth(this DateTime date, int offset = 0)
        {
            return date.StartOfMonth(offset + 1).AddDays(-1);
        }

        public static DateTime StartOfQuarter(this DateTime date, int offset = 0)
        {
            var firstMonth = (date.Month - 1) / 3 * 3 + 1;
            return new DateTime(date.Year, firstMonth, 1, 0, 0, 0, date.Kind).AddMonths(3 * offset);
        }

        public static DateTime EndOfQuarter(this DateTime date, int offset = 0)
        {
            return date.StartOfQuarter(offset + 1).AddDays(-1);
        }

        public static DateTime StartOfYear(this DateTime date, int offset = 0)
        {
            return new DateTime(date.Year, 1, 1, 0, 0, 0, date.Kind).AddYears(offset);
        }

        public static DateTime EndOfYear(this DateTime date, int offset = 0)
        {
            return date.StartOfYear(offset + 1).AddDays(-1);
        }
    }
}
