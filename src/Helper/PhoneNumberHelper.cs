/*
 * String extension methods for phone numbers in the 09 plus eight-digit mobile form.
 * FormatPhoneNum reduces input to digits and rewrites 886 or 00886 mobile forms into the local 09
 * form. DisplayPhoneNum builds on that result to add dashes.
 */
using System;
using System.Text.RegularExpressions;

namespace ContactsImport.Helper
{
    public static class PhoneNumberHelper
    {
        public static bool IsPhoneNumber(this string PhoneNumber) => Regex.IsMatch(PhoneNumber, @"^09\d{8}$");

        public static bool MaybeIsPhoneOrTelNumber(this string PhoneNumber) => Regex.IsMatch(PhoneNumber, @"[\d-().]{6,}$");

        public static string Clear(this string PhoneNumber)
        {
            if (string.IsNullOrWhiteSpace(PhoneNumber)) return "";
            // For example, "(02) 1234-5678" becomes "0212345678".
            return System.Text.RegularExpressions.Regex.Replace(PhoneNumber, "[^0-9]", "");
        }

        public static string FormatPhoneNum(this string Phone)
        {
            if (Phone == null) return "";
            bool isplus = false;
            // The leading plus is recorded before non-digits are stripped, so it can be put back
            // on numbers that are not rewritten.
            if (Phone.Length > 0) if (Phone.Substring(0, 1) == "+") isplus = true;

            Phone = Regex.Replace(Phone, @"[^\d]*", "", RegexOptions.IgnoreCase);
            if (Phone.Length == 9 && Phone.Substring(0, 1) == "9") { return $"0{Phone}"; }
            // For example, "+886 912 345 678" strips to "886912345678", and its last eight digits
            // give "0912345678".
            if (Phone.Length == 12 && Phone.Substring(0, 4) == "8869") { return "09" + Phone.Substring(4, 8); }
            if (Phone.Length == 14 && Phone.Substring(0, 6) == "008869") { return "09" + Phone.Substring(6, 8); }
            if (isplus) Phone = "+" + Phone;
            return Phone;
        }

        public static string DisplayPhoneNum(this string Phone)
        {
            try
            {
                Phone = FormatPhoneNum(Phone);
                // The custom numeric format puts back the leading zero, so "0912345678" shows as
                // "0912-345-678". If a parse throws, the exception goes to the console and the
                // formatted digits are returned unchanged.
                if (Phone.Length == 10 && Phone.Substring(0, 2) == "09") { return Convert.ToInt64(Phone).ToString("0000-000-000"); }
                if (Phone.Length == 12 && Phone.Substring(0, 4) == "8869") { return Convert.ToInt64(Phone).ToString("000 000-000-000"); }
                if (Phone.Length == 14 && Phone.Substring(0, 4) == "008869") { return Convert.ToInt64(Phone).ToString("00000 000-000-000"); }
                if (Phone == "") { return ""; }
            }
            catch (Exception ex)
            {
                Console.Write(ex.ToString());
            }
            return Phone;
        }

    }
}
