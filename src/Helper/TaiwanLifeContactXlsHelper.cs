/*
 * Imports contacts from a two-sheet insurance workbook. Sheet 1 holds people and sheet 2 holds
 * policies, and on each sheet the table is found by looking for a known header label in a cell.
 * Sheet-1 rows become DetailContact records keyed by the lowercased ID. Sheet-2 rows are filtered
 * and grouped into CarInsurance records, which are merged into those contacts through numbered
 * import date and remark slots. GetContact creates any contact not yet in the list, stamping it
 * with the static UserID that GetContactImport sets first, so the reads and merges must run inside
 * that call.
 */
using ContactsImport.Helper.EPPlus;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ContactsImport.Helper
{
    public class TaiwanLifeContactXlsHelper
    {
        /// <summary>
        /// This value is static, so every call shares it. It holds the MD5 form of the last userID
        /// passed to GetContactImport, and GetContact copies it into each new contact.
        /// </summary>
        private static string UserID { get; set; }
        /// <summary>
        /// One contact row. The eight properties map, in order, to the consecutive columns that
        /// start at the 姓名 header column.
        /// </summary>
        public class TaiwanLifeContactSheet1
        {
            public string 姓名 { get; set; }
            public string 身分 { get; set; }
            public string 身分證字號 { get; set; }
            public string 生日 { get; set; }
            public string 住所電話 { get; set; }
            public string 住所地址 { get; set; }
            public string 行動電話 { get; set; }
            public string 帳戶資料 { get; set; }
        }
        /// <summary>
        /// One policy row across nineteen consecutive columns. Only 到期日 and 保費 are typed values;
        /// every other field is kept as trimmed, lowercased text.
        /// </summary>
        public class TaiwanLifeContactSheet2
        {
            public string 保單號碼 { get; set; }
            public string 保批單號 { get; set; }
            public string 強制保險證號 { get; set; }
            public string 險種 { get; set; }
            public string 性質 { get; set; }
            public string 業務來源 { get; set; }
            public string 營業單位 { get; set; }
            public string 招攬人 { get; set; }
            public string 被保人姓名 { get; set; }
            public string 被保人代號 { get; set; }
            public string 牌照號碼 { get; set; }
            public string 出單日 { get; set; }
            public string 起保日 { get; set; }
            public DateTime 到期日 { get; set; }
            public int 保費 { get; set; }
            public string 簽折 { get; set; }
            public string 佣金 { get; set; }
            public string 業務員 { get; set; }
            public string 營介 { get; set; }
        }

        /// <summary>
        /// Returns null rather than an empty list when anything throws, such as a missing file or an
        /// absent sheet. The exception only goes to the console. On success, sheet-1 contacts come
        /// first, followed by IDs found only on sheet 2.
        /// </summary>
        public static List<DetailContact> GetContactImport(string userID, string m_filename)
        {
            try
            {
                using (var xlsFileStream = new FileStream(m_filename, FileMode.Open, FileAccess.Read))
                {
                    // Set before either sheet is read, because contacts created by both
                    // ExcelWorksheet1 and Convert2DetailContact take this value.
                    UserID = cls.Encryption.MD5Encrypt(userID);
                    using (ExcelPackage excel = new ExcelPackage(xlsFileStream))
                    {
                        var sheet1 = excel.Workbook.Worksheets[1];
                        List<DetailContact> Excel1 = ExcelWorksheet1(sheet1);

                        var sheet2 = excel.Workbook.Worksheets[2];
                        // Policies are merged after the sheet-1 contacts already exist. A policy
                        // whose ID matches a sheet-1 contact adds to that record instead of
                        // creating a new one.
                        List<Models.CarInsurance> Excel2 = ExcelWorksheet2(sheet2);

                        return Convert2DetailContact(Excel1, Excel2);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.ToString());
            }
            return null;
        }

        private static List<DetailContact> ExcelWorksheet1(ExcelWorksheet sheet, int maxrow = 0)
        {
            if (sheet == null || sheet.Dimension == null)
            {
                return new List<DetailContact>();
            }
            int startRow = sheet.Dimension.Start.Row;
            // maxrow caps the scan at maxrow + 1 rows from the sheet's first row. For example,
            // maxrow 100 on a 500-row sheet stops at row 101. With the default 0, every used row
            // is read.
            int endRow = (maxrow != 0 && maxrow + 1 < sheet.Dimension.End.Row) ? maxrow + 1 : sheet.Dimension.End.Row;
            int startColumn = sheet.Dimension.Start.Column;
            int endColumn = sheet.Dimension.End.Column;

            int startCol = 1;
            string indicate = "姓名";

            List<TaiwanLifeContactSheet1> Details = new List<TaiwanLifeContactSheet1>();
            for (int row = startRow; row <= endRow; row++)
            {
                ExcelRange range = sheet.Cells[row, startColumn, row, endColumn];
                // Rows whose cells all have empty text are skipped both before and after the
                // header is found.
                if (range.Any(c => { return !string.IsNullOrEmpty(c.Text); }))
                {
                    // Until the 姓名 label is seen, rows are only searched and never imported. The
                    // header row itself sets startCol and is not imported. If the label never
                    // appears, the result is empty.
                    if (!string.IsNullOrWhiteSpace(indicate))
                    {
                        // The search stops before endColumn, and compares against trimmed,
                        // lowercased cell text.
                        for (int col = startColumn; col < endColumn; col++)
                        {
                            string ind = range[row, col].Text.Trim().ToLower();
                            if (indicate == ind)
                            {
                                indicate = "";
                                startCol = col;
                                break;
                            }
                        }
                    }
                    else
                    {
                        TaiwanLifeContactSheet1 item = ImportConvertSheet1(row, range, startCol);
                        Details.Add(item);
                    }
                }
            }
            return ConvertToDetailContact(Details);
        }
        private static List<DetailContact> ConvertToDetailContact(List<TaiwanLifeContactSheet1> details)
        {
            List<DetailContact> contacts = new List<DetailContact>();

            foreach (TaiwanLifeContactSheet1 item in details)
            {
                // Rows with the same ID land on one contact, and the later row's values overwrite
                // the earlier ones.
                DetailContact contact = GetContact(item.身分證字號, ref contacts);

                contact._Name = item.姓名;
                contact._Birthday = item.生日;
                contact._HomeAddr = item.住所地址;
                contact._HomePhone = item.住所電話;
                contact._CellPhone = item.行動電話.FormatPhoneNum();
            }

            return contacts;
        }

        private static TaiwanLifeContactSheet1 ImportConvertSheet1(int row, ExcelRange range, int startCol = 1)
        {
            // Every text field passes through ToMaxString(36), then Trim and ToLower. Lowercasing
            // affects IDs, which become the lookup keys in GetContact.
            return new TaiwanLifeContactSheet1
            {
                姓名 = range[row, startCol + 0].Text.ToMaxString(36).Trim().ToLower(),
                身分 = range[row, startCol + 1].Text.ToMaxString(36).Trim().ToLower(),
                身分證字號 = range[row, startCol + 2].Text.ToMaxString(36).Trim().ToLower(),
                生日 = BirthdayStringConvert(range[row, startCol + 3].Text),
                住所電話 = range[row, startCol + 4].Text.ToMaxString(36).Trim().ToLower(),
                住所地址 = range[row, startCol + 5].Text.ToMaxString(36).Trim().ToLower(),
                行動電話 = range[row, startCol + 6].Text.ToMaxString(36).Trim().ToLower(),
                帳戶資料 = range[row, startCol + 7].Text.ToMaxString(36).Trim().ToLower(),
            };
        }
        private static string BirthdayStringConvert(string dtString)
        {
            // When DateHelper yields no date, the birthday is stored as an empty string rather
            // than null.
            DateTime? date = DateHelper.GetDateFormRepublicEraString(dtString);
            if (date.HasValue)
            {
                return date.Value.ToString("yyyy/MM/dd");
            }
            return "";
        }

        private static List<Models.CarInsurance> ExcelWorksheet2(ExcelWorksheet sheet, int maxrow = 0)
        {
            // The null-conditional check covers both a null sheet and a sheet with no used range.
            if (sheet?.Dimension == null)
            {
                return new List<Models.CarInsurance>();
            }
            int startRow = sheet.Dimension.Start.Row;
            int endRow = (maxrow != 0 && maxrow + 1 < sheet.Dimension.End.Row) ? maxrow + 1 : sheet.Dimension.End.Row;
            int startColumn = sheet.Dimension.Start.Column;
            int endColumn = sheet.Dimension.End.Column;

            int startCol = 1;
            string indicate = "保單號碼";

            List<TaiwanLifeContactSheet2> Details = new List<TaiwanLifeContactSheet2>();
            for (int row = startRow; row <= endRow; row++)
            {
                ExcelRange range = sheet.Cells[row, startColumn, row, endColumn];
                if (range.Any(c => { return !string.IsNullOrEmpty(c.Text); }))
                {
                    if (!string.IsNullOrWhiteSpace(indicate))
                    {
                        for (int col = startColumn; col < endColumn; col++)
                        {
                            string ind = range[row, col].Text.Trim().ToLower();
                            if (indicate == ind)
                            {
                                indicate = "";
                                startCol = col;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A null item means ImportConvertSheet2 rejected the row, so it is left
                        // out without stopping the scan.
                        TaiwanLifeContactSheet2 item = ImportConvertSheet2(row, range, startCol);
                        if (item != null)
                        {
                            Details.Add(item);
                        }
                    }
                }
            }
            return ImportConvert2CarInsurance(Details);
        }
        private static TaiwanLifeContactSheet2 ImportConvertSheet2(int row, ExcelRange range, int startCol = 1)
        {
            TaiwanLifeContactSheet2 item = new TaiwanLifeContactSheet2
            {
                保單號碼 = range[row, startCol + 0].Text.ToMaxString(36).Trim().ToLower(),//A	保單號碼
                保批單號 = range[row, startCol + 1].Text.ToMaxString(36).Trim().ToLower(),//B	保批單號
                強制保險證號 = range[row, startCol + 2].Text.ToMaxString(36).Trim().ToLower(),//C	強制保險證號
                險種 = range[row, startCol + 3].Text.ToMaxString(36).Trim().ToLower(),//D	險種
                性質 = range[row, startCol + 4].Text.ToMaxString(36).Trim().ToLower(),//E	性質
                業務來源 = range[row, startCol + 5].Text.ToMaxString(36).Trim().ToLower(),//F	業務來源
                營業單位 = range[row, startCol + 6].Text.ToMaxString(36).Trim().ToLower(),//G	營業單位
                招攬人 = range[row, startCol + 7].Text.ToMaxString(36).Trim().ToLower(),//H	招攬人
                被保人姓名 = range[row, startCol + 8].Text.ToMaxString(36).Trim().ToLower(),//I	被保人姓名
                被保人代號 = range[row, startCol + 9].Text.ToMaxString(36).Trim().ToLower(),//J	被保人代號
            };
            // A row without an insured ID is rejected before the remaining nine columns are read.
            if (string.IsNullOrWhiteSpace(item.被保人代號)) return null;
            item.牌照號碼 = range[row, startCol + 10].Text.ToMaxString(36).Trim().ToLower();//K	牌照號碼
            item.出單日 = range[row, startCol + 11].Text.ToMaxString(36).Trim().ToLower();//L	出單日
            item.起保日 = range[row, startCol + 12].Text.ToMaxString(36).Trim().ToLower();//M	起保日
            DateTime? getTime = DateHelper.GetDateFormRepublicEraString(range[row, startCol + 13].Text);//N	到期日
            // A row whose expiry cell yields no date from DateHelper is also rejected, since 到期日
            // is a non-nullable DateTime.
            if (!getTime.HasValue) return null;
            item.到期日 = getTime.Value;
            // A blank or non-numeric premium counts as 0, and ImportConvert2CarInsurance drops it.
            item.保費 = range[row, startCol + 14].Text.CurrencyToInt() ?? 0;//O	保費
            item.簽折 = range[row, startCol + 15].Text.ToMaxString(36).Trim().ToLower();//P	簽折
            item.佣金 = range[row, startCol + 16].Text.ToMaxString(36).Trim().ToLower();//Q	佣金
            item.業務員 = range[row, startCol + 17].Text.ToMaxString(36).Trim().ToLower();//R	業務員
            item.營介 = range[row, startCol + 18].Text.ToMaxString(36).Trim().ToLower();//S	營介
            return item;
        }

        private static List<Models.CarInsurance> ImportConvert2CarInsurance(List<TaiwanLifeContactSheet2> items)
        {
            // Rows with a premium of 0 or less, and rows whose type is 火險, are dropped before
            // grouping.
            List<Models.CarInsurance> Details = items.Select(x => { return new Models.CarInsurance { 保期 = x.到期日, 被保人姓名 = x.被保人姓名, 被保人身分證號 = x.被保人代號, 險種別 = x.險種, 車牌 = x.牌照號碼, 保費 = x.保費 }; }).Where(x => { return x.保費 > 0 && x.險種別 != "火險"; }).ToList();

            // Rows that match on expiry, name, ID, plate and type become one record with summed
            // premiums. For example, two matching rows with 3000 and 1500 give one record of 4500.
            List<Models.CarInsurance> collection = Details
                        .GroupBy(x => new { x.保期, x.被保人姓名, x.被保人身分證號, x.車牌, x.險種別 })
                        .Select(s => new Models.CarInsurance() { 保期 = s.Key.保期, 被保人姓名 = s.Key.被保人姓名, 被保人身分證號 = s.Key.被保人身分證號, 險種別 = s.Key.險種別, 車牌 = s.Key.車牌, 保費 = s.Sum(y => y.保費) })
                        .ToList();

            return collection;
        }
        private static List<DetailContact> Convert2DetailContact(List<DetailContact> details, List<Models.CarInsurance> items)
        {
            foreach (Models.CarInsurance item in items)
            {
                int slot = 0;
                // An ID from sheet 2 that sheet 1 lacks gets a new contact, with only its name
                // filled in from the policy.
                DetailContact contact = GetContact(item.被保人身分證號, ref details);
                if (string.IsNullOrWhiteSpace(contact._Name))//有其它公司可能沒有
                {
                    contact._Name = item.被保人姓名;
                }

                //族意外險始終在第五條
                if (item.險種別 == "意外險")
                {
                    slot = 5;
                }
                else if (contact._ImportDate1 == DateTime.MinValue)
                {
                    slot = 1;
                }
                else if (contact._ImportDate2 == DateTime.MinValue)
                {
                    slot = 2;
                }
                else if (contact._ImportDate3 == DateTime.MinValue)
                {
                    slot = 3;
                }
                else if (contact._ImportDate4 == DateTime.MinValue)
                {
                    slot = 4;
                }

                // The plate was lowercased on read, and ToUpper restores its letters. For example,
                // plate "abc-1234" with premium 4500 gives "車牌(ABC-1234)，保費(4500)元". When the
                // plate is blank, the remark shows the type instead.
                string remark = $"車牌({item.車牌})，保費({item.保費})元".ToUpper();
                if (string.IsNullOrWhiteSpace(item.車牌))
                {
                    remark = $"險種({item.險種別})，保費({item.保費})元".ToUpper();
                }

                // A later accident policy replaces an earlier one in slot 5. Other policies take
                // the first of slots 1–4 whose date is still DateTime.MinValue. When all four are
                // taken, slot stays 0 and the policy is not recorded.
                switch (slot)
                {
                    case 1:
                        contact._ImportRemark1 = remark;
                        contact._ImportDate1 = item.保期;
                        break;
                    case 2:
                        contact._ImportRemark2 = remark;
                        contact._ImportDate2 = item.保期;
                        break;
                    case 3:
                        contact._ImportRemark3 = remark;
                        contact._ImportDate3 = item.保期;
                        break;
                    case 4:
                        contact._ImportRemark4 = remark;
                        contact._ImportDate4 = item.保期;
                        break;
                    case 5:
                        contact._ImportRemark5 = remark;
                        contact._ImportDate5 = item.保期;
                        break;
                }
            }
            // The list passed in is changed in place and returned. It keeps the sheet-1 contacts
            // in their order, followed by contacts created here.
            return details;
        }

        private static DetailContact GetContact(string id, ref List<DetailContact> detail)
        {
            // A linear, case-sensitive match on _EntyID, so each lookup scans the whole list.
            DetailContact contact = detail.Where(x => { return x._EntyID == id; }).FirstOrDefault();
            if (contact == null)
            {
                // New contacts get the shared UserID, a fixed group string and source type 13.
                // Adding them to the list lets later rows with the same ID find them.
                contact = new DetailContact() { _EntyID = id, _UserID = UserID, _Group = "'/台灣人壽';", _SourceType = 13 };
                detail.Add(contact);
            }
            else
            {
                return contact;
            }
            return contact;
        }
    }
}
