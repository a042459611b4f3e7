using System;
using System.Text.RegularExpressions;

namespace ContactsImport.Helper
{
    public static class DateHelper
    {
        /// <summary>
        /// Reads a 民國 date such as 75/03/09, 113.05.01 or 0750309; null when the text is not one
        /// or names no real day.
        /// </summary>
        public static DateTime? GetDateFormRepublicEraString(string text)
        {
            Match m = Regex.Match(text ?? "", @"^\s*(\d{1,3})(?:[/.\-](\d{1,2})[/.\-](\d{1,2})|(\d{2})(\d{2}))\s*$");
            if (!m.Success)
                return null;
            int year = int.Parse(m.Groups[1].Value) + 1911;
            int month = int.Parse(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[4].Value);
            int day = int.Parse(m.Groups[3].Success ? m.Groups[3].Value : m.Groups[5].Value);
            if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month))
                return null;
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Any date the current culture parses; null otherwise.
        /// </summary>
        public static DateTime? GetDateFormString(string text)
        {
            DateTime dt;
            return DateTime.TryParse(text, out dt) ? dt : (DateTime?)null;
        }
    }
}
