/*
 * xUnit tests that build each supported source file as a fresh temp file, run the matching import
 * class on it, and compare chosen DetailContact fields with expected lines. The fields are joined
 * by "|" into one string per contact. Excel books are written through NPOI (Fill, Save) or EPPlus
 * (Put), and vCards and fixed-width records as plain text. Each test checks reading rules or one
 * failure message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ContactsImport.cls;
using ContactsImport.Helper;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using OfficeOpenXml;
using Xunit;

namespace ContactsImport.Tests
{
    public class ExportFileTests
    {
        /// <summary>
        /// A GUID in N format gives 32 hex digits, so tests never share a file name.
        /// </summary>
        internal static string Temp(string ext) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);

        /// <summary>
        /// string.Join writes null as an empty string, so an unset field shows as nothing between
        /// two bars.
        /// </summary>
        internal static string Show(params object[] fields) => string.Join("|", fields);

        /// <summary>
        /// DateTime.MinValue prints as 0001-01-01, which marks an unused import-date slot in the
        /// expectations.
        /// </summary>
        internal static string D(DateTime date) => date.ToString("yyyy-MM-dd");

        // A double is a numeric cell, a DateTime a date cell, null no cell.
        static void Fill(ISheet sheet, params object[][] rows)
        {
            ICellStyle date = sheet.Workbook.CreateCellStyle();
            date.DataFormat = 14;
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    object v = rows[r][c];
                    // A null leaves no cell at all, so a row may be shorter than the header.
                    if (v == null) continue;
                    ICell cell = row.CreateCell(c);
                    // Any other type goes through the string cast, so numbers must be passed as
                    // double (2024d) or the cast throws InvalidCastException.
                    if (v is double d) cell.SetCellValue(d);
                    else if (v is DateTime t) { cell.SetCellValue(t); cell.CellStyle = date; }
                    else cell.SetCellValue((string)v);
                }
            }
        }

        static void Save(IWorkbook wb, string path)
        {
            using (FileStream fs = File.Create(path))
                wb.Write(fs);
        }

        static ExportExcel ExcelFile(string ext)
        {
            string path = Temp(ext);
            // The same rows are written in both formats, so the Theory covers both .xls and .xlsx.
            IWorkbook wb = ext == ".xlsx" ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            // The header " Mobile " and the numeric header 2024 exercise header tidying. Row one
            // gives the phone as a number without its leading zero and leaves 職業 empty; row two
            // gives a +886 phone and a 民國 birthday, where 69 + 1911 = 1980.
            Fill(wb.CreateSheet("名單"),
                new object[] { "姓名", " Mobile ", "郵件", "生日", "性別", "備忘", "職業", 2024d },
                new object[] { "王小明", 912345678d, "ming@ex.tw", "1980/05/06", "男", "VIP", null, "甲" },
                new object[] { "陳美麗", "+886 922-111-222", "mei@ex.tw", "69/05/03", "女", "老客戶", "教師" });
            Save(wb, path);
            return new ExportExcel("agent", path);
        }

        // As the mapping dialog gives them: every box name, "" where nothing is chosen.
        static Dictionary<string, string> Columns(params string[] pairs)
        {
            // Starts with every name of the three enums mapped to "", then overwrites from pairs
            // read as name, value, name, value; an odd count throws IndexOutOfRangeException.
            var cols = Enum.GetNames(typeof(EColumnKeyExcel)).Concat(Enum.GetNames(typeof(EColumn_ImportDate)))
                .Concat(Enum.GetNames(typeof(EColumn_ImportDesc))).ToDictionary(x => x, x => "");
            for (int i = 0; i < pairs.Length; i += 2)
                cols[pairs[i]] = pairs[i + 1];
            return cols;
        }

        /// <summary>
        /// The phone column is given as "mobile", the form GetColumn reports for the header "
        /// Mobile ".
        /// </summary>
        static readonly string[] Mapped = { "cbbSheet", "名單", "cbbName", "姓名", "cbbCellPhone", "mobile", "cbbMail", "郵件", "cbbBirthday", "生日", "cbbGender", "性別" };

        [Theory]
        [InlineData(".xlsx")]
        [InlineData(".xls")]
        public void Excel_ReadsMappedColumns(string ext)
        {
            ExportExcel excel = ExcelFile(ext);

            Assert.Equal("", excel.IsInitFile);
            Assert.Equal(new[] { "名單" }, excel.GetSheets);
            // The column list starts with "", then gives the headers trimmed and lower-cased, with
            // the numeric header written as 2024.
            Assert.Equal(new[] { "", "姓名", "mobile", "郵件", "生日", "性別", "備忘", "職業", "2024" }, excel.GetColumn("名單"));
            var list = excel.GetContactList(Columns(Mapped.Concat(new[] { "cbbRemark", "備忘", "cbbImportDate1", "生日", "cbbImportDesc1", "職業" }).ToArray()));

            // Traced: 912345678 comes back as 0912-345-678 and +886 922-111-222 as 0922-111-222; 男
            // gives gender 1 and 女 gives 2. Import date 1 is mapped to the birthday column and
            // import description 1 to 職業, which is empty in row one.
            Assert.Equal(new[]
            {
                "王小明|0912-345-678|ming@ex.tw|1980-05-06|1|VIP|1980-05-06|",
                "陳美麗|0922-111-222|mei@ex.tw|1980-05-03|2|老客戶|1980-05-03|教師",
            }, list.Select(c => Show(c._Name, c._CellPhone, c._Mail, c._Birthday, c._Gender, c._Remark, D(c._ImportDate1), c._ImportRemark1)));
            // UserID holds the MD5 of the account name, not the name itself.
            Assert.All(list, c => Assert.Equal(Encryption.MD5Encrypt("agent"), c._UserID));
        }

        [Fact]
        public void Excel_OtherAllListPutsUnmappedColumnsInRemark()
        {
            var list = ExcelFile(".xlsx").GetContactList(Columns(Mapped.Concat(new[] { "cbbRemark", "OtherAllList" }).ToArray()));

            // Each unmapped column with a value becomes header:value, joined by commas; row one's
            // empty 職業 is left out, and row two has no 2024 cell.
            Assert.Equal(new[] { "備忘:VIP,2024:甲", "備忘:老客戶,職業:教師" }, list.Select(c => c._Remark));
        }

        [Theory]
        [InlineData(true, "Excel欄位重複，請整理後再行匯入!!!")]
        [InlineData(false, "無資料可匯入或請確認檔案已關閉才可進行匯入")]
        public void Excel_IsInitFileRefusesRepeatedHeaderOrUnreadableFile(bool workbook, string message)
        {
            string path = Temp(".xlsx");
            if (workbook)
            {
                var wb = new XSSFWorkbook();
                // Name and " name " match once trimmed and lower-cased, which is what makes the
                // header repeated.
                Fill(wb.CreateSheet("名單"), new object[] { "姓名", "Name", " name " }, new object[] { "王小明", "a", "b" });
                Save(wb, path);
            }
            else
                File.WriteAllText(path, "not a workbook");

            Assert.Equal(message, new ExportExcel("agent", path).IsInitFile);
        }

        [Fact]
        public void ICloud_ReadsVCards()
        {
            string path = Temp(".vcf");
            // The first card gives every field the reader maps; the second gives only a work
            // phone, one mail and a birthday.
            File.WriteAllText(path, string.Join("\r\n",
                "BEGIN:VCARD", "VERSION:3.0", "N:王;小明;;;", "FN:王小明", "NICKNAME:阿明", "ORG:明日保險;業務部", "TITLE:經理",
                "TEL;type=CELL;type=VOICE;type=pref:0912-345-678", "TEL;type=HOME;type=VOICE:02-2345-6789",
                "EMAIL;type=INTERNET;type=HOME;type=pref:ming@ex.tw", "EMAIL;type=INTERNET;type=WORK:Ming@Work.com",
                "BDAY;value=date:1980-05-06", "item1.ADR;type=HOME;type=pref:;;信義路1號;台北市;;;",
                "X-ABDATE;TYPE=OTHER:2015-01-02", "item2.X-ABDATE;type=pref:2010-10-10", "item2.X-ABLabel:_$!<Anniversary>!$_", "item3.URL;type=pref:http://ming.ex.tw",
                "NOTE:VIP:A", "END:VCARD",
                "BEGIN:VCARD", "VERSION:3.0", "N:Lin;Alice;;;", "TEL;type=WORK;type=VOICE:02-8765-4321", "EMAIL:alice@ex.tw", "BDAY:1990-01-02", "END:VCARD"), Encoding.UTF8);

            var list = new ExportICloud("agent", path).GetContacts;

            Assert.Equal(2, list.Count);
            var c = list[0];
            // N's family and given parts join without a space, and ORG splits into company and
            // department. The HOME phone and WORK mail land in the second slots, the ADR parts
            // join in order, and NOTE keeps everything after its first colon.
            Assert.Equal("王小明|阿明|明日保險|業務部|經理|0912-345-678|02-2345-6789|ming@ex.tw|Ming@Work.com|1980-05-06|信義路1號台北市|VIP:A|http://ming.ex.tw",
                Show(c._Name, c._NickName, c._CompanyName, c._Department, c._Titles, c._CellPhone, c._HomePhone, c._Mail, c._Mail2, c._Birthday, c._HomeAddr, c._Remark, c._WebSite));
            // Dates fill the import-date slots in card order, with MinValue and "" in unused
            // slots; TYPE=OTHER gives 其它, and the item2 Anniversary label names the date in the
            // same item group 週年紀念日.
            Assert.Equal(new[] { new DateTime(2015, 1, 2), new DateTime(2010, 10, 10), DateTime.MinValue }, c.GetImportDateList.Take(3));
            Assert.Equal(new[] { "其它", "週年紀念日", "" }, c.GetImportDescList.Take(3));
            // With no number left over, the work phone stands in as the cell phone.
            Assert.Equal("LinAlice|02-8765-4321|02-8765-4321|alice@ex.tw|1990-01-02", Show(list[1]._Name, list[1]._CompanyPhone, list[1]._CellPhone, list[1]._Mail, list[1]._Birthday));
        }

        /// <summary>
        /// The record layout in bytes; a line whose byte length differs from the sum of these
        /// widths is dropped, as the second Nanshan test checks.
        /// </summary>
        static readonly int[] NanshanWidths = { 38, 30, 8, 1, 47, 47, 105, 5, 100, 14, 3, 20, 20, 20, 10, 40, 53, 48, 8, 3, 105, 15, 21, 93, 9, 9, 16, 50, 8, 40, 8, 50, 50, 1, 100 };

        // Fields padded to their byte widths in Encoding.Default; unread ones are '#' so a shift shows.
        static string NanshanLine(string id, string name, string birth, string gender, string proposer, string tel, string mobiles, string mail, string addr)
        {
            var f = new Dictionary<int, string> { { 2, birth }, { 3, gender }, { 4, name }, { 5, proposer }, { 6, addr }, { 8, tel }, { 14, id }, { 27, mobiles }, { 31, mail } };
            var sb = new StringBuilder();
            for (int i = 0; i < NanshanWidths.Length; i++)
            {
                string v = f.TryGetValue(i, out string s) ? s : new string('#', NanshanWidths[i]);
                // Padding counts bytes, not chars, so a CJK value under UTF-8 takes three bytes
                // per character and gets fewer spaces; a value wider than its field makes the
                // count negative, and Append throws.
                sb.Append(v).Append(' ', NanshanWidths[i] - Encoding.Default.GetByteCount(v));
            }
            return sb.ToString();
        }

        // Encoding.Default is the locale's: UTF-8 under Mono with a UTF-8 LANG, ASCII without one.
        static readonly bool Cjk = Encoding.Default.GetString(Encoding.Default.GetBytes("王")) == "王";
        static readonly string[] Wang = Cjk ? new[] { "王小明", "王大明", "台北市信義路1號" } : new[] { "Wang", "Wang Da", "1 Xinyi Rd" };
        /// <summary>
        /// Birth 0690506 is 民國 069/05/06, read as 1980-05-06, while B's 19800503 is already
        /// Western. The two mobiles split into _CellPhone and _CellPhone2, and the mail is
        /// lower-cased.
        /// </summary>
        static readonly string NanshanA = NanshanLine("A1001", Wang[0], "0690506", "1", Wang[1], "02-23456789", "0912345678,0922111222", "MING@Ex.tw", Wang[2]);
        /// <summary>
        /// B has no proposer and no phone, and its expected remark is empty, while A's gives AP:
        /// and TEL: parts.
        /// </summary>
        static readonly string NanshanB = NanshanLine("B2001", "Chen", "19800503", "2", "", "", "0933222333", "mei@ex.tw", "2 Banqiao Rd");

        static string NanshanFile(params string[] lines)
        {
            string path = Temp(".txt");
            File.WriteAllBytes(path, Encoding.Default.GetBytes(string.Join("\r\n", lines)));
            return path;
        }

        [Fact]
        public void Nanshan_ReadsFixedWidthRecords()
        {
            var list = new ExportNanshan("agent", NanshanFile(NanshanA, NanshanB)).GetContacts;

            Assert.Equal(new[]
            {
                $"A1001|{Wang[0]}|1980-05-06|1|0912345678|0922111222|ming@ex.tw|{Wang[2]}|AP:{Wang[1]},TEL:02-23456789",
                "B2001|Chen|1980-05-03|2|0933222333||mei@ex.tw|2 Banqiao Rd|",
            }, list.Select(c => Show(c._EntyID, c._Name, c._Birthday, c._Gender, c._CellPhone, c._CellPhone2, c._Mail, c._HomeAddr, c._Remark)));
        }

        [Fact]
        public void Nanshan_DropsLinesOfOtherLengthsAndRepeatedContacts()
        {
            // The repeated A line yields one contact, and B cut by one character is a byte short,
            // so it is dropped.
            var nanshan = new ExportNanshan("agent", NanshanFile(NanshanA, NanshanA, NanshanB.Substring(1)));

            Assert.Equal(new[] { Wang[0] }, nanshan.GetContacts.Select(c => c._Name));
            Assert.Single(nanshan.GetContacts);
        }

        /// <summary>
        /// The first six headers, shared by the 車險 and 傷害險 sheets.
        /// </summary>
        static readonly object[] Car = { "交易日", "被保人身分證號", "被保人姓名", "要保人身分證號", "要保人姓名", "險種別" };

        [Fact]
        public void Syralor_ReadsFiveTabs()
        {
            string path = Temp(".xlsx");
            var wb = new XSSFWorkbook();
            // 保戶 spells its ID header 身份 and the other sheets 身分, and the expected lines draw
            // fields from both.
            Fill(wb.CreateSheet("保戶"),
                new object[] { "身份證字號/OIU客戶編號", "姓名", "性別", "保險年齡", "住家電話", "行動電話", "收費地址" },
                new object[] { "A1001", "王小明", "男", "45", "02-23456789", "0912345678", "台北市信義路1號" },
                new object[] { "B2001", "陳美麗", "女", "44", "", "0922111222", "新北市板橋路2號" });
            // Excel reads a typed 民國 69/05/06 as 1969-05-06.
            Fill(wb.CreateSheet("要保人"),
                new object[] { "身分證字號/OIU客戶編號", "姓名", "生日", "保險年齡", "聯絡電話", "收費地址", "EMail" },
                new object[] { "A1001", "王大明", new DateTime(1969, 5, 6), "45", "02-99999999", "台中市中港路3號", "ming@ex.tw" });
            Fill(wb.CreateSheet("被保人"),
                new object[] { "身分證字號/OIU客戶編號", "姓名", "生日", "保險年齡", "聯絡電話", "EMail" },
                new object[] { "B2001", "陳美麗", new DateTime(1969, 5, 3), "44", "02-87654321", "mei@ex.tw" });
            // The third row starts one cell to the right, and the expected line still reads it as
            // C3001 with fee 2000.
            Fill(wb.CreateSheet("車險"),
                Car.Concat(new[] { "車牌", "保費", "保期" }).ToArray(),
                new object[] { "112/01/01", "A1001", "王小明", "A1001", "王小明", "強制險", "AB-1234", "3000", "112/01/01~113/01/01" },
                new object[] { "112/01/01", "A1001", "王小明", "A1001", "王小明", "任意險", "AB-1234", "1500", "112/01/01~113/01/01" },
                new object[] { "", "112/02/01", "C3001", "林志明", "C3001", "林志明", "強制險", "CD-5678", "2000", "112/02/01~113/02/01" });
            Fill(wb.CreateSheet("傷害險"),
                Car.Concat(new[] { "保費", "保期" }).ToArray(),
                new object[] { "112/03/01", "B2001", "陳美麗", "B2001", "陳美麗", "傷害險", "800", "112/03/01~113/03/01" },
                new object[] { "112/04/01", "B2001", "陳美麗", "B2001", "陳美麗", "意外險", "600", "112/04/01~113/04/01" });
            Save(wb, path);

            List<DetailContact> list;
            // Another program holding the file open for reading does not stop the import.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                list = new ExportSyralor201809("agent").GetSyralorContacts(path);

            // Traced: A1001's 強制險 and 任意險 rows on plate AB-1234 merge into one slot with fee 3000
            // + 1500 = 4500, dated by the policy end 113/01/01, and 113 + 1911 = 2024. Car
            // policies go to slot 1 and the two 傷害險 rows to slots 5 and 6. C3001 appears only on
            // 車險, so its gender is 0 and its other fields are empty; the nickname drops the name's
            // first character.
            Assert.Equal(new[]
            {
                "A1001|王小明|小明|1|1980-05-06|02-23456789|0912-345-678|台北市信義路1號|台中市中港路3號|ming@ex.tw|2024-01-01|車牌(AB-1234)，保費(4500)元|0001-01-01||0001-01-01|",
                "B2001|陳美麗|美麗|2|1980-05-03|02-87654321|0922-111-222|新北市板橋路2號||mei@ex.tw|0001-01-01||2024-03-01|(傷害險)，保費(800)元|2024-04-01|(意外險)，保費(600)元",
                "C3001|林志明|志明|0|||||||2024-02-01|車牌(CD-5678)，保費(2000)元|0001-01-01||0001-01-01|",
            }, list.Select(c => Show(c._EntyID, c._Name, c._NickName, c._Gender, c._Birthday, c._HomePhone, c._CellPhone, c._HomeAddr, c._CompanyAddr, c._Mail,
                D(c._ImportDate1), c._ImportRemark1, D(c._ImportDate5), c._ImportRemark5, D(c._ImportDate6), c._ImportRemark6)));
        }

        [Fact]
        public void Syralor_MissingFileGivesErrorMessage()
        {
            string path = Temp(".xlsx");
            var syralor = new ExportSyralor201809("agent");

            Assert.Empty(syralor.GetSyralorContacts(path));
            // A missing file is reported with the same text as a file that is open elsewhere.
            Assert.Equal(string.Format("檔案{0}已經開啟，麻煩請先關閉檔案再重新匯入", path), syralor.ErrorMessage);
        }

        static void Put(ExcelWorksheet s, int row, params string[] v)
        {
            for (int i = 0; i < v.Length; i++)
                s.Cells[row, i + 1].Value = v[i] == "" ? null : v[i];
        }

        /// <summary>
        /// Nineteen values in the order of the 保單 headers: policy number at 0, kind at 3, insured
        /// name at 8, ID at 9, plate at 10, end date at 13 and fee at 14.
        /// </summary>
        static string[] Policy(string id, string name, string kind, string plate, string due, string fee) =>
            new[] { "P" + id + kind, "", "", kind, "", "", "", "", name, id, plate, "", "", due, fee, "", "", "", "" };

        [Fact]
        public void TaiwanLife_JoinsPeopleAndPolicies()
        {
            string path = Temp(".xlsx");
            using (var p = new ExcelPackage(new FileInfo(path)))
            {
                var people = p.Workbook.Worksheets.Add("客戶");
                // Row 1 is a title and row 2 the header, so people start at row 3.
                Put(people, 1, "台灣人壽 客戶資料");
                Put(people, 2, "姓名", "身分", "身分證字號", "生日", "住所電話", "住所地址", "行動電話", "帳戶資料");
                Put(people, 3, "王小明", "要保人", "A1001", "069/05/06", "02-23456789", "台北市信義路1號", "+886 912-345-678", "000123");
                Put(people, 4, "陳美麗", "被保人", "B2001", "069/05/03", "", "新北市板橋路2號", "0922111222", "");
                var policies = p.Workbook.Worksheets.Add("保單");
                Put(policies, 1, "保單號碼", "保批單號", "強制保險證號", "險種", "性質", "業務來源", "營業單位", "招攬人", "被保人姓名", "被保人代號",
                    "牌照號碼", "出單日", "起保日", "到期日", "保費", "簽折", "佣金", "業務員", "營介");
                // The two A1001 car rows share a plate, so fees 1,200 and 800 add up to 2000 in
                // one remark, and the plate comes back upper-case.
                Put(policies, 2, Policy("A1001", "王小明", "車險", "abc-1234", "113/05/01", "1,200"));
                Put(policies, 3, Policy("A1001", "王小明", "車險", "abc-1234", "113/05/01", "800"));
                Put(policies, 4, Policy("B2001", "陳美麗", "意外險", "", "113/06/01", "500"));
                Put(policies, 5, Policy("B2001", "陳美麗", "火險", "", "113/07/01", "900"));
                // Row 7 is written before row 6. The expected B2001 line has no slot-1 entry, so
                // this car policy with a blank fee does not appear.
                Put(policies, 7, Policy("B2001", "陳美麗", "車險", "def-5", "113/09/01", ""));
                // A note beyond the headed columns leaves blank header cells that must not move the start.
                Put(policies, 6, Policy("C3001", "林志明", "車險", "xyz-9", "113/08/01", "1000").Concat(new[] { "", "續保" }).ToArray());
                p.Save();
            }

            var list = TaiwanLifeContactXlsHelper.GetContactImport("agent", path);

            // The "/" is the culture's date separator.
            string bd(int day) => new DateTime(1980, 5, day).ToString("yyyy/MM/dd");
            // IDs come back lower-cased, and 069/05/06 becomes 1980 (69 + 1911). +886 912-345-678
            // becomes 0912345678 with no dashes, and end date 113/05/01 becomes 2024-05-01.
            Assert.Equal(new[]
            {
                $"a1001|王小明|{bd(6)}|0912345678|02-23456789|台北市信義路1號|2024-05-01|車牌(ABC-1234)，保費(2000)元|0001-01-01|",
                $"b2001|陳美麗|{bd(3)}|0922111222||新北市板橋路2號|0001-01-01||2024-06-01|險種(意外險)，保費(500)元",
                "c3001|林志明|||||2024-08-01|車牌(XYZ-9)，保費(1000)元|0001-01-01|",
            }, list.Select(c => Show(c._EntyID, c._Name, c._Birthday, c._CellPhone, c._HomePhone, c._HomeAddr,
                D(c._ImportDate1), c._ImportRemark1, D(c._ImportDate5), c._ImportRemark5)));
            // Every contact carries the 台灣人壽 group and source type 13.
            Assert.All(list, c => Assert.Equal(Encryption.MD5Encrypt("agent") + "|'/台灣人壽';|13", Show(c._UserID, c._Group, c._SourceType)));
        }

        [Fact]
        public void ChinaLifeAndMli_UnreadableDatabaseGivesErrorMessage()
        {
            var chinaLife = new ExportChinaLife("agent");
            var mli = new ExportMli("agent");

            // A path with no file behind it gives an empty list and leaves a non-empty
            // ErrorMessage.
            Assert.Empty(chinaLife.GetChinalifeContacts(Temp(".mdb")));
            Assert.Empty(mli.GetMliContacts(Temp(".mdb")));
            Assert.NotEmpty(chinaLife.ErrorMessage);
            Assert.NotEmpty(mli.ErrorMessage);
        }

        [Fact]
        public void TaiwanLife_MissingFileGivesNull()
        {
            // A missing file gives null here rather than the empty list Syralor returns;
            // FormMain's LoadContacts turns that null into an empty list.
            Assert.Null(TaiwanLifeContactXlsHelper.GetContactImport("agent", Temp(".xlsx")));
        }
    }
}
