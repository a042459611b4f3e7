using System;
using System.Globalization;
using System.Text.RegularExpressions;
using ContactsImport.Helper;

namespace ContactsImport.cls
{
    /// <summary>
    /// Turns the gender, date and phone texts that the exporters read into the contact's forms.
    /// </summary>
    public class ValueConvt
    {
        /// <summary>
        /// 1 for 男/M/1, 2 for 女/F/2, otherwise 0.
        /// </summary>
        public int GetGenderType(string text)
        {
            switch (text.Trim().ToUpper())
            {
                case "男":
                case "M":
                case "1":
                    return 1;
                case "女":
                case "F":
                case "2":
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// "yyyy-MM-dd" from a 民國 date (75/03/09, 0750309), a yyyyMMdd date or any date the
        /// current culture parses; "" when none fits.
        /// </summary>
        public string GetDateByString(string text)
        {
            string t = text.Trim();
            DateTime dt;
            DateTime? roc = DateHelper.GetDateFormRepublicEraString(t);
            if (roc.HasValue)
                return roc.Value.ToString("yyyy-MM-dd");
            if (DateTime.TryParseExact(t, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) || DateTime.TryParse(t, out dt))
                return dt.ToString("yyyy-MM-dd");
            return "";
        }

        public string GetPhone(string text)
        {
            return text.FormatPhoneNum();
        }

        /// <summary>
        /// True for a Taiwan mobile number (09 and eight digits) or a China one (1 and ten digits).
        /// </summary>
        public bool CheckTwOrCnSMSScheme(string phone)
        {
            return phone.IsPhoneNumber() || Regex.IsMatch(phone, @"^1\d{10}$");
        }
    }
}
