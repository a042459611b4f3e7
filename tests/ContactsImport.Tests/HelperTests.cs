/*
 * Helper tests. EPPlusFactory workbooks are read back with EPPlus, and RensalorZip unpacks an
 * archive built with SharpZipLib. Extension and ValueConvt converters are checked for phones,
 * dates, gender, amounts and nicknames. Each Theory row gives one input and every expected output,
 * so a change to a converter shows up against concrete values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using ContactsImport.cls;
using ContactsImport.Helper;
using ContactsImport.Helper.EPPlus;
using ICSharpCode.SharpZipLib.Zip;
using OfficeOpenXml;
using Xunit;
using static ContactsImport.Tests.ExportFileTests;

namespace ContactsImport.Tests
{
    public class HelperTests
    {
        public class Policy { public string 姓名 { get; set; } public DateTime 到期日 { get; set; } }
        public class Total { public int 件數 { get; set; } }

        // The texts of the given cells on the workbook's first sheet, which must be "Result", with its formulas calculated.
        static string[] Texts(Stream stream, params string[] cells)
        {
            ExcelWorksheet ws = new ExcelPackage(stream).Workbook.Worksheets[1];
            Assert.Equal("Result", ws.Name);
            // This is needed so that formula cells such as the total in B8 have a value to show in
            // Text.
            ws.Calculate();
            return cells.Select(x => ws.Cells[x].Text).ToArray();
        }

        [Fact]
        public void EPPlus_ListsGoUnderTheirHeaders()
        {
            var a = new List<Policy> { new Policy { 姓名 = "王小明", 到期日 = new DateTime(2024, 5, 1) }, new Policy { 姓名 = "陳美麗", 到期日 = new DateTime(2024, 6, 1) } };

            Assert.Equal(new[] { "姓名", "到期日", "陳美麗" }, Texts(EPPlusFactory.ToExcel(a), "A1", "B1", "A3"));
            // DateTimeFormat.DateTime renders dates as "yyyy-MM-dd HH:mm:ss", and Date renders
            // them as "yyyy-MM-dd".
            Assert.Equal(new[] { "2024-05-01 00:00:00" }, Texts(EPPlusFactory.ToExcel(a, EPPlusFactory.DateTimeFormat.DateTime), "B2"));
            // The second list's header sits two rows below the first list's last row.
            Assert.Equal(new[] { "2024-05-01", "2024-06-01", "件數", "3" },
                Texts(EPPlusFactory.ToExcel(a, new List<Total> { new Total { 件數 = 3 } }, EPPlusFactory.DateTimeFormat.Date), "B2", "B3", "A5", "A6"));
        }

        [Fact]
        public void EPPlus_TableWithTitlesDateSumAndFooter()
        {
            var dt = new DataTable();
            dt.Columns.Add("項目");
            dt.Columns.Add("金額", typeof(int));
            dt.Rows.Add("車險", 1200);
            dt.Rows.Add("意外險", 500);
            dt.Rows.Add("火險", 900);

            // A plain DataTable puts its column names in row 1 and the data from row 2.
            Assert.Equal(new[] { "項目", "金額", "車險", "1200" }, Texts(EPPlusFactory.ToExcel(dt), "A1", "B1", "A2", "B2"));
            Assert.Equal(new[] { "標題一", "標題二", "日期：" + DateTime.Now.ToString("yyyy-MM-dd"), "項目", "火險", "合計", "2600", "製表：　　　主管：　　　" },
                Texts(EPPlusFactory.ToExcel(new List<string> { "標題一", "標題二" }, dt, new List<string> { "製表", "主管" }, true), "A1", "A2", "B3", "A4", "A7", "A8", "B8", "A9"));
        }

        [Fact]
        public void Zip_UnzipsFilesAndFolders()
        {
            // Temp("") gives a path that is not created, and it serves as the target folder.
            string zip = Temp(".zip"), dir = Temp("");
            // Disposing the ZipOutputStream finishes the archive before it is unpacked.
            using (var zs = new ZipOutputStream(File.Create(zip)))
                foreach (string name in new[] { "a.txt", "sub/b.txt" })
                {
                    zs.PutNextEntry(new ZipEntry(name));
                    byte[] b = Encoding.UTF8.GetBytes("內容 " + name);
                    zs.Write(b, 0, b.Length);
                }

            RensalorZip.UnZipFile(zip, dir);

            Assert.Equal("內容 a.txt", File.ReadAllText(Path.Combine(dir, "a.txt")));
            // The "sub/b.txt" entry has to produce a real subfolder.
            Assert.Equal("內容 sub/b.txt", File.ReadAllText(Path.Combine(dir, "sub", "b.txt")));
        }

        [Fact]
        public void Zip_MissingSourceDoesNothing()
        {
            string dir = Temp("");
            RensalorZip.UnZipFile(Temp(".zip"), dir);
            Assert.False(Directory.Exists(dir));
        }

        /// <summary>
        /// IsPhoneNumber is true only for the bare 10-digit "09…" form. Clear keeps the digits
        /// only, so "+886 912-345-678" gives "886912345678". FormatPhoneNum maps 886, 00886 or a
        /// 9-digit number to a leading 0 and keeps "+" on foreign numbers. DisplayPhoneNum adds
        /// dashes only to mobile numbers.
        /// </summary>
        [Theory]
        [InlineData("0912345678", true, true, "0912345678", "0912345678", "0912-345-678")]
        [InlineData("0912-345-678", false, true, "0912345678", "0912345678", "0912-345-678")]
        [InlineData("912345678", false, true, "912345678", "0912345678", "0912-345-678")]
        [InlineData("+886 912-345-678", false, true, "886912345678", "0912345678", "0912-345-678")]
        [InlineData("00886912345678", false, true, "00886912345678", "0912345678", "0912-345-678")]
        [InlineData("+81 3-1234-5678", false, true, "81312345678", "+81312345678", "+81312345678")]
        [InlineData("(02)2345-6789", false, true, "0223456789", "0223456789", "0223456789")]
        [InlineData("", false, false, "", "", "")]
        public void PhoneNumberHelper_ChecksCleansAndFormats(string text, bool mobile, bool maybe, string clear, string format, string display)
        {
            Assert.Equal(mobile, text.IsPhoneNumber());
            Assert.Equal(maybe, text.MaybeIsPhoneOrTelNumber());
            Assert.Equal(clear, text.Clear());
            Assert.Equal(format, text.FormatPhoneNum());
            Assert.Equal(display, text.DisplayPhoneNum());
        }

        /// <summary>
        /// "男" and " m " give 1, "女" gives 2, and anything else gives 0.
        /// </summary>
        [Theory]
        [InlineData("男", 1)]
        [InlineData(" m ", 1)]
        [InlineData("女", 2)]
        [InlineData("不詳", 0)]
        public void ValueConvt_GenderType(string text, int gender)
        {
            Assert.Equal(gender, new ValueConvt().GetGenderType(text));
        }

        /// <summary>
        /// " 69/05/06 " is trimmed and read as year 69 + 1911 = 1980. Text that is not a date gives
        /// "".
        /// </summary>
        [Theory]
        [InlineData("1980/05/06", "1980-05-06")]
        [InlineData("19800506", "1980-05-06")]
        [InlineData(" 69/05/06 ", "1980-05-06")]
        [InlineData("不是日期", "")]
        public void ValueConvt_DateByString(string text, string date)
        {
            Assert.Equal(date, new ValueConvt().GetDateByString(text));
        }

        /// <summary>
        /// GetPhone turns "+886 912-345-678" into "0912345678" and keeps "+" on "+86". The SMS
        /// check accepts the Taiwan mobile and the bare 11-digit mainland number, and it rejects
        /// the landline and the "+86" form.
        /// </summary>
        [Theory]
        [InlineData("+886 912-345-678", "0912345678", true)]
        [InlineData("138-1234-5678", "13812345678", true)]
        [InlineData("02-2345-6789", "0223456789", false)]
        [InlineData("+86 138 1234 5678", "+8613812345678", false)]
        public void ValueConvt_PhoneAndSmsScheme(string text, string phone, bool sms)
        {
            var vc = new ValueConvt();
            Assert.Equal(phone, vc.GetPhone(text));
            Assert.Equal(sms, vc.CheckTwOrCnSMSScheme(phone));
        }

        /// <summary>
        /// The era year gets 1911 added, so 75 gives 1986 and 113 gives 2024. Separators may be
        /// "/", "." or absent, as in the 7-digit "0750309". An impossible day such as 02/30, or
        /// text, gives null.
        /// </summary>
        [Theory]
        [InlineData("75/03/09", "1986-03-09")]
        [InlineData("113.05.01", "2024-05-01")]
        [InlineData("0750309", "1986-03-09")]
        [InlineData("75/02/30", null)]
        [InlineData("abc", null)]
        public void DateHelper_RepublicEra(string text, string date)
        {
            Assert.Equal(date, DateHelper.GetDateFormRepublicEraString(text)?.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// Digits are kept across "NT$", commas and "元", so the result is 1200. Text without digits
        /// gives null.
        /// </summary>
        [Theory]
        [InlineData("1,200", 1200)]
        [InlineData("NT$1,200元", 1200)]
        [InlineData("abc", null)]
        public void CurrencyToInt(string text, int? amount)
        {
            Assert.Equal(amount, text.CurrencyToInt());
        }

        /// <summary>
        /// A given nickname is kept. Otherwise "王小明" and "歐陽小明" both give "小明", while a
        /// two-character name or a Latin name gives "".
        /// </summary>
        [Theory]
        [InlineData("", "王小明", "小明")]
        [InlineData(null, "歐陽小明", "小明")]
        [InlineData("阿明", "王小明", "阿明")]
        [InlineData("", "王明", "")]
        [InlineData("", "Alice Lin", "")]
        public void ContactNickNameByNameCh(string nick, string name, string expected)
        {
            Assert.Equal(expected, ContactHelper.ContactNickNameByNameCh(nick, name));
        }
    }
}
