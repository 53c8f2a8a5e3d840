using System;
using System.Globalization;

namespace UpdateWizard.Utility
{
    /// <summary>
    /// Week rules of the update versions (year followed by the two-digit week number).
    /// Weeks start on Monday and week 1 is the first week with four days in the new year.
    /// </summary>
    public static class Utility
    {
        private static readonly Calendar __calendar = CultureInfo.InvariantCulture.Calendar;

        /// <summary>
        /// The week number of the date; early-January days that still belong to the last week
        /// of the previous year give that week's number (52 or 53).
        /// </summary>
        public static int GetMaxWeeks(DateTime date)
        {
            return __calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// The number of weeks (52 or 53) of a year given with four or two digits.
        /// </summary>
        public static int GetMaxWeeks(int year)
        {
            if (year < 100) year += 2000;
            return GetMaxWeeks(new DateTime(year, 12, 28));
        }

        /// <summary>
        /// True for a January date that still belongs to the last week of the previous year.
        /// </summary>
        public static bool IsNotJanNextYearWeek(DateTime date)
        {
            return date.Month == 1 && GetMaxWeeks(date) > 50;
        }
    }
}
