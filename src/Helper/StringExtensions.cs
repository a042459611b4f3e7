using System.Text.RegularExpressions;

namespace ContactsImport.Helper
{
    public static class StringExtensions
    {
        /// <summary>
        /// The first max characters of the text.
        /// </summary>
        public static string ToMaxString(this string text, int max)
        {
            return text.Length > max ? text.Substring(0, max) : text;
        }

        /// <summary>
        /// The amount in a currency text, "1,200" or "NT$1,200" giving 1200; null without digits.
        /// </summary>
        public static int? CurrencyToInt(this string text)
        {
            int value;
            return int.TryParse(Regex.Replace(text, @"[^\d\-]", ""), out value) ? value : (int?)null;
        }
    }
}
