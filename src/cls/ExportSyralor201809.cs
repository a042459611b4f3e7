/*
 * Reads an insurance contact workbook (.xls or .xlsx) with NPOI and merges its rows into
 * ContactsList, keeping one DetailContact per ID string found in the rows. GetSyralorContacts
 * opens the file, walks each existing row of each sheet and hands it to a parser chosen by the
 * sheet's position. The first three sheets fill personal fields. The fourth is collected as
 * car-insurance items, which are grouped and written later by Sheet4Sum. The fifth fills policy
 * slots 5 and 6. Each row parser takes the first non-blank cell as the ID (one cell further on the
 * fourth and fifth sheets), reads the other columns by their offset from it, and skips rows whose
 * leading cell is a column label; GetContacts shares contacts across sheets, and each contact's
 * nickname is derived at the end.
 */
using ContactsImport.Helper;
using ContactsImport.Models;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ContactsImport.cls
{
    /// <summary>
    /// 保險通訊錄-20180912格式
    /// </summary>
    public class ExportSyralor201809 : ExportBase
    {
        /// <summary>
        /// Path of the workbook being read. GetSyralorContacts sets it before Getwb reads it to
        /// choose the .xls or .xlsx reader, so Getwb depends on it being set first.
        /// </summary>
        string m_filename = "";
        /// <summary>
        /// Sets the identity and source type for this import; the user id is kept only as the hash
        /// returned by Encryption.MD5Encrypt.
        /// </summary>
        public ExportSyralor201809(string userid)
        {
            _UserID = Encryption.MD5Encrypt(userid);
            _ExportType = DetailContact.ContactSourceType.Syralor;
        }
        /// <summary>
        /// Parses the workbook at _path and returns ContactsList with this file's data merged in.
        /// When CheckFile rejects the path, the list is returned untouched and the nickname pass is
        /// skipped. Rows create or update contacts through GetContacts as they are read. The fourth
        /// sheet's policies are written only after all sheets are read, because rows for the same
        /// car and term must first be summed.
        /// </summary>
        public List<DetailContact> GetSyralorContacts(string _path)
        {
            m_filename = _path;
            if (!CheckFile(m_filename))
                return ContactsList;

            // Opened read-only and disposed at the end of the block; all sheet reading happens
            // inside it, while the nickname pass below works only on the in-memory contacts.
            using (System.IO.FileStream i = new System.IO.FileStream(m_filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                IWorkbook wb = Getwb(i);
                // Names come back in workbook order, so the index t below is the sheet's position,
                // not its name. If reading the names fails, the list is empty and no rows are
                // parsed.
                List<string> tabnames = GetSheets(wb);

                var Sheet4Items = new List<Models.CarInsurance>();

                // The parser is chosen by position. The 1st, 2nd, 3rd and 5th sheets write into
                // contacts directly, the 4th only yields items, and any sixth or later sheet is
                // walked but ignored.
                for (int t = 0; t < tabnames.Count; t++)
                {
                    ISheet sheet = wb.GetSheet(tabnames[t]);
                    // FirstRowNum and LastRowNum are both inclusive; rows that were never written
                    // come back null and are skipped.
                    for (int j = sheet.FirstRowNum; j <= sheet.LastRowNum; j++)
                    {
                        IRow row = sheet.GetRow(j);
                        if (row == null)
                            continue;

                        switch (t)
                        {
                            case 0:
                                Sheet1(row);
                                break;
                            case 1:
                                Sheet2(row);
                                break;
                            case 2:
                                Sheet3(row);
                                break;
                            case 3:
                                // A header row or a row without an insured ID gives null, and the
                                // continue moves on to the next row.
                                var c4 = GetSheet4Items(row);
                                if (c4 == null)
                                    continue;
                                        
                                Sheet4Items.Add(c4);
                                break;
                            case 4:
                                Sheet5(row);
                                break;
                            default:
                                break;
                        }
                    }
                }


                // Rows with the same term, insured name, insured ID and plate become one item
                // whose premium is their sum. For example, two rows for plate ABC-123 with the
                // same ID, name and term and premiums 3000 and 1500 give one item of 4500; a
                // different term keeps them apart.
                Sheet4Items = Sheet4Items.GroupBy(x => new { x.保期, x.被保人姓名, x.被保人身分證號, x.車牌 })
                    .Select(s => new Models.CarInsurance
                    {
                        保期 = s.Key.保期,
                        被保人姓名 = s.Key.被保人姓名,
                        被保人身分證號 = s.Key.被保人身分證號,
                        車牌 = s.Key.車牌,
                        保費 = s.Sum(y => y.保費),
                    })
                    .ToList();
                // Runs only after grouping, so each car and term fills one remark slot with its
                // total rather than one slot per row.
                Sheet4Sum(Sheet4Items);

                // Writes the grouped item count to the console without a newline.
                Console.Write(Sheet4Items.Count.ToString());
            }

            // Runs over every contact in ContactsList, not only those touched by this file;
            // ContactHelper receives the current nickname and the name, and its result replaces
            // the nickname.
            foreach (DetailContact c in ContactsList)
            {
                c._NickName = Helper.ContactHelper.ContactNickNameByNameCh(c._NickName, c._Name);
            }

            return ContactsList;
        }
        /// <summary>
        /// Reads one row of the first sheet into a contact. The first non-blank cell is the ID, and
        /// later columns are matched by their offset from it: name, gender, home phone, mobile and
        /// charge address are kept, while age, surcharge, note and tag are read but ignored.
        /// </summary>
        private void Sheet1(IRow row)
        {
            // Labels of the header row. A row whose first non-blank cell equals one of them is
            // dropped, which is how the header row is passed over.
            List<string> ColName = new List<string>
            {
                "身份證字號/OIU客戶編號",
                "姓名",
                "性別",
                "保險年齡",
                "住家電話",
                "行動電話",
                "收費地址",
                "加費",
                "批註",
                "標籤"
            };
            DetailContact _detail = null;
            // NullCell counts blank cells before the ID, and ContactField is a fixed extra offset
            // of 0. Together they locate the ID column separately in each row, so the data may
            // start in any column.
            int NullCell = 0;
            bool IsSearch = false;
            int ContactField = 0;
            // LastCellNum is one past the last cell index, so the bound is exclusive.
            for (int m = row.FirstCellNum; m < row.LastCellNum; m++)
            {
                // Any exception while reading a cell drops only that cell and moves on to the next
                // one; Sheet1 is the only row parser with this guard.
                try
                {
                    ICell cell = row.GetCell(m);
                    // A missing cell is skipped without being counted in NullCell. If one sits
                    // before the ID, the position test below no longer matches and the row gives
                    // no contact.
                    if (cell == null)
                        continue;
                    // Cell text comes from NPOI's ToString and is trimmed, so numbers and dates
                    // arrive in their string form without surrounding spaces.
                    string value = cell.ToString().Trim();
                    if (_detail == null)
                    {
                        // The label test runs before the blank test and applies only until the ID
                        // is found.
                        if (ColName.Contains(value))
                            break;

                        // Blanks are counted only until the first non-blank cell. IsSearch then
                        // stops the counting, so later blanks keep their offsets.
                        if (string.IsNullOrWhiteSpace(value) && !IsSearch)
                        {
                            NullCell++;
                            continue;
                        }
                        IsSearch = true;

                        // True for the first non-blank cell when no missing cell precedes it; that
                        // cell's text becomes the ID.
                        if (((m - row.FirstCellNum) == (NullCell + ContactField)) && _detail == null)
                        {
                            // GetContacts finds the contact with this ID or creates and adds one,
                            // so rows on any sheet that carry the same ID update the same contact.
                            _detail = GetContacts(value);
                            continue;
                        }
                    }
                    if (_detail == null)
                        continue;
                    // Offset from the ID column. With FirstCellNum 0 and one leading blank, the ID
                    // is in cell 1, so cell 2 gives offset 1 (name), cell 3 offset 2 (gender) and
                    // cell 6 offset 5 (mobile).
                    switch ((m - (row.FirstCellNum + NullCell + ContactField)))
                    {
                        case 0:
                            break;
                        case 1:
                            // The name is written only while still empty, so the first row seen
                            // for an ID keeps its name.
                            if (0 == _detail._Name.Length)
                            {
                                _detail._Name = value;
                            }
                            break;
                        case 2:
                            // Maps 男 to 1 and 女 to 2; any other text leaves the gender unchanged.
                            if (value == "男" || value == "女")
                            {
                                _detail._Gender = value == "男" ? 1 : 2;
                            }
                            break;
                        case 3:
                            break;
                        case 4:
                            // Unlike the later sheets, home phone, mobile and address are
                            // overwritten by every row with this ID, so the last such row on this
                            // sheet wins.
                            _detail._HomePhone = value;
                            break;
                        case 5:
                            // Stored in the form returned by PhoneNumberHelper.DisplayPhoneNum,
                            // not as typed.
                            _detail._CellPhone = PhoneNumberHelper.DisplayPhoneNum(value);
                            break;
                        case 6:
                            _detail._HomeAddr = value;
                            break;
                        case 7:
                            break;
                        case 8:
                            break;
                        case 9:
                            break;
                        default:
                            continue;
                    }
                }
                catch
                {
                    continue;
                }

            }
        }
        /// <summary>
        /// Reads one row of the second sheet, using the same ID location and header test as Sheet1.
        /// Every field is filled only while blank, so values already set by Sheet1 or an earlier
        /// row are kept. The offsets after the ID are name, birthday, age (ignored), phone, charge
        /// address and email. There is no try here, so an exception from a cell leaves this method.
        /// </summary>
        private void Sheet2(IRow row)
        {
            List<string> ColName = new List<string>
            {
                "身分證字號/OIU客戶編號",
                "姓名",
                "生日",
                "保險年齡",
                "聯絡電話",
                "收費地址",
                "EMail"
            };
            DetailContact _detail = null;
            int NullCell = 0;
            bool IsSearch = false;
            int ContactField = 0;

            for (int m = row.FirstCellNum; m < row.LastCellNum; m++)
            {
                ICell cell = row.GetCell(m);
                if (cell == null)
                    continue;

                string value = cell.ToString().Trim();
                if (_detail == null)
                {
                    if (ColName.Contains(value))
                        break;

                    if (string.IsNullOrWhiteSpace(value) && !IsSearch)
                    {
                        NullCell++;
                        continue;
                    }
                    IsSearch = true;

                    if (((m - row.FirstCellNum) == (NullCell + ContactField)) && _detail == null)
                    {
                        _detail = GetContacts(value);
                        continue;
                    }
                }
                if (_detail == null)
                    continue;
                switch ((m - (row.FirstCellNum + NullCell + ContactField)))
                {
                    case 0:
                        break;
                    case 1:
                        if (!string.IsNullOrWhiteSpace(_detail._Name))
                        {
                            continue;
                        }
                        _detail._Name = value;
                        break;
                    case 2:
                        if (!string.IsNullOrWhiteSpace(_detail._Birthday))
                            continue;
                        // The birthday is read when the text parses as a date or the cell is
                        // numeric with a date format.
                        if (IsDate(value) || ((cell.CellType == NPOI.SS.UserModel.CellType.Numeric && NPOI.SS.UserModel.DateUtil.IsCellDateFormatted(cell))))
                        {
                            try
                            {
                                // If reading DateCellValue or its Value fails, the catch parses
                                // the displayed text with the Republic-era helper instead.
                                _detail._Birthday = cell.DateCellValue.Value.ToString("yyyy-MM-dd");
                                // DateTimeParser keeps only the last two digits of the year and
                                // adds 1911.
                                _detail._Birthday = DateTimeParser(_detail._Birthday);
                            }
                            catch
                            {
                                var date = DateHelper.GetDateFormRepublicEraString(value);
                                // Text the helper cannot parse leaves the birthday empty.
                                _detail._Birthday = (date == null) ? "" : date.Value.ToString("yyyy-MM-dd");
                            }

                        }
                        break;
                    case 3:
                        break;
                    case 4:
                        if (!string.IsNullOrWhiteSpace(_detail._HomePhone))
                            continue;
                        _detail._HomePhone = value;
                        break;
                    case 5:
                        // The first charge address goes to the home address, and a second one from
                        // a later row with the same ID goes to the company address; any further
                        // ones are dropped. If Sheet1 already set the home address, this value
                        // goes to the company address.
                        if (string.IsNullOrWhiteSpace(_detail._HomeAddr))
                        {
                            _detail._HomeAddr = value;
                            continue;
                        }
                        if (!string.IsNullOrWhiteSpace(_detail._CompanyAddr))
                            continue;
                        _detail._CompanyAddr = value;
                        break;
                    case 6:
                        // Two email slots: the first value seen fills _Mail, the next one fills
                        // _Mail2, and later ones are dropped.
                        if (string.IsNullOrWhiteSpace(_detail._Mail))
                        {
                            _detail._Mail = value;
                        }
                        else if (string.IsNullOrWhiteSpace(_detail._Mail2))
                        {
                            _detail._Mail2 = value;
                        }
                        break;
                    default:
                        continue;
                }
            }
        }
        /// <summary>
        /// Same row handling as Sheet2, for the third sheet. Its rows have no charge address, so
        /// email sits at offset 5 and fills the same two mail slots.
        /// </summary>
        private void Sheet3(IRow row)
        {
            List<string> ColName = new List<string>
            {
                "身分證字號/OIU客戶編號",
                "姓名",
                "生日",
                "保險年齡",
                "聯絡電話",
                "EMail"
            };
            DetailContact _detail = null;
            int NullCell = 0;
            bool IsSearch = false;
            int ContactField = 0;

            for (int m = row.FirstCellNum; m < row.LastCellNum; m++)
            {
                ICell cell = row.GetCell(m);
                if (cell == null)
                    continue;

                string value = cell.ToString().Trim();
                if (_detail == null)
                {
                    if (ColName.Contains(value))
                        break;

                    if (string.IsNullOrWhiteSpace(value) && !IsSearch)
                    {
                        NullCell++;
                        continue;
                    }
                    IsSearch = true;

                    if (((m - row.FirstCellNum) == (NullCell + ContactField)) && _detail == null)
                    {
                        _detail = GetContacts(value);
                        continue;
                    }
                }
                if (_detail == null)
                    continue;
                switch ((m - (row.FirstCellNum + NullCell + ContactField)))
                {
                    case 0:
                        break;
                    case 1:
                        if (!string.IsNullOrWhiteSpace(_detail._Name))
                        {
                            continue;
                        }
                        _detail._Name = value;
                        break;
                    case 2:
                        if (!string.IsNullOrWhiteSpace(_detail._Birthday))
                            continue;
                        if (IsDate(value) || ((cell.CellType == NPOI.SS.UserModel.CellType.Numeric && NPOI.SS.UserModel.DateUtil.IsCellDateFormatted(cell))))
                        {
                            try
                            {
                                _detail._Birthday = cell.DateCellValue.Value.ToString("yyyy-MM-dd");
                                _detail._Birthday = DateTimeParser(_detail._Birthday);
                            }
                            catch
                            {
                                var date = DateHelper.GetDateFormRepublicEraString(value);
                                _detail._Birthday = (date == null) ? "" : date.Value.ToString("yyyy-MM-dd");
                            }

                        }
                        break;
                    case 3:
                        break;
                    case 4:
                        if (!string.IsNullOrWhiteSpace(_detail._HomePhone))
                            continue;
                        _detail._HomePhone = value;
                        break;
                    case 5:
                        if (string.IsNullOrWhiteSpace(_detail._Mail))
                        {
                            _detail._Mail = value;
                        }
                        else if (string.IsNullOrWhiteSpace(_detail._Mail2))
                        {
                            _detail._Mail2 = value;
                        }
                        break;
                    default:
                        continue;
                }
            }
        }
        private void Sheet4(IRow row)
        {
            List<string> ColName = new List<string>
            {
                "交易日",
                "被保人身分證號",
                "被保人姓名",
                "要保人身分證號",
                "要保人姓名",
                "險種別",
                "車牌",
                "保費",
                "保期",
                "自動續約",
                "明細"
            };
            DetailContact _detail = null;
            int ContactField = 0;
            int Case = 1;
            bool IsSearch = false;
            int slot = 0;
            for (int m = row.FirstCellNum; m < row.LastCellNum; m++)
            {
                ICell cell = row.GetCell(m);
                if (cell == null)
                    continue;

                string value = cell.ToString().Trim();
                if (_detail == null)
                {
                    if (ColName.Contains(value))
                        break;

                    if (string.IsNullOrWhiteSpace(value) && !IsSearch)
                    {
                        ContactField = m;
                        continue;
                    }

                    IsSearch = true;

                    if (((m - row.FirstCellNum) == (ContactField + Case)) && _detail == null)
                    {
                        _detail = GetContacts(value);
                        continue;
                    }
                }
                if (_detail == null)
                    continue;

                int c = (m - (row.FirstCellNum + ContactField + Case));
                switch (c)
                {
                    case 0:
                        break;
                    case 1:
                        if (!string.IsNullOrWhiteSpace(_detail._Name))
                        {
                            continue;
                        }
                        _detail._Name = value;
                        break;
                    case 2:
                        break;
                    case 3:
                        break;
                    case 4:
                        break;
                    case 5:
                        if (slot == 0)
                        {
                            if (0 == _detail._ImportDate1.CompareTo(DateTime.MinValue))
                            {
                                slot = 1;
                            }
                            else if (0 == _detail._ImportDate2.CompareTo(DateTime.MinValue))
                            {
                                slot = 2;
                            }
                            else if (0 == _detail._ImportDate3.CompareTo(DateTime.MinValue))
                            {
                                slot = 3;
                            }
                            else if (0 == _detail._ImportDate4.CompareTo(DateTime.MinValue))
                            {
                                slot = 4;
                            }
                        }
                        switch (slot)
                        {
                            case 1:
                                _detail._ImportRemark1 = "車牌(" + value + ")";
                                break;
                            case 2:
                                _detail._ImportRemark2 = "車牌(" + value + ")";
                                break;
                            case 3:
                                _detail._ImportRemark3 = "車牌(" + value + ")";
                                break;
                            case 4:
                                _detail._ImportRemark4 = "車牌(" + value + ")";
                                break;
                            default:
                                break;
                        }
                        break;
                    case 6:
                        switch (slot)
                        {
                            case 1:
                                _detail._ImportRemark1 += "，保費(" + value + ")元";
                                break;
                            case 2:
                                _detail._ImportRemark2 += "，保費(" + value + ")元";
                                break;
                            case 3:
                                _detail._ImportRemark3 += "，保費(" + value + ")元";
                                break;
                            case 4:
                                _detail._ImportRemark4 += "，保費(" + value + ")元";
                                break;
                            default:
                                break;
                        }

                        break;
                    case 7:
                        value = value.Split('~').LastOrDefault();
                        var dt = DateHelper.GetDateFormRepublicEraString(value);
                        if (dt != null)
                        {
                            switch (slot)
                            {
                                case 1:
                                    _detail._ImportDate1 = dt.Value;
                                    break;
                                case 2:
                                    _detail._ImportDate2 = dt.Value;
                                    break;
                                case 3:
                                    _detail._ImportDate3 = dt.Value;
                                    break;
                                case 4:
                                    _detail._ImportDate4 = dt.Value;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    default:
                        continue;
                }
            }
        }
        /// <summary>
        /// 計算被保人姓名相同，身分證相同、車牌相同，保期相同，的保費總計
        /// </summary>
        /// <param name="items"></param>
        private void Sheet4Sum(List<Models.CarInsurance> items)
        {
            foreach (var item in items)
            {
                int slot = 0;
                // Each grouped item goes to the contact with its insured ID, which is created here
                // if the earlier sheets gave none.
                DetailContact _detail = GetContacts(item.被保人身分證號);
                if (string.IsNullOrWhiteSpace(_detail._Name))
                    _detail._Name = item.被保人姓名;
                // Slot n counts as free while _ImportDate n still equals DateTime.MinValue, and
                // the first free slot of 1 to 4 is taken. When all four hold a date, slot stays 0
                // and the item is not stored. If an item's 保期 is still DateTime.MinValue, its slot
                // stays free and the next item for that contact writes over its remark.
                if (0 == _detail._ImportDate1.CompareTo(DateTime.MinValue))
                {
                    slot = 1;
                }
                else if (0 == _detail._ImportDate2.CompareTo(DateTime.MinValue))
                {
                    slot = 2;
                }
                else if (0 == _detail._ImportDate3.CompareTo(DateTime.MinValue))
                {
                    slot = 3;
                }
                else if (0 == _detail._ImportDate4.CompareTo(DateTime.MinValue))
                {
                    slot = 4;
                }
                // For example, plate ABC-123 with a summed premium of 4500 gives
                // 車牌(ABC-123)，保費(4500)元.
                string remark = $"車牌({item.車牌})，保費({item.保費})元";
                switch (slot)
                {
                    case 1:
                        _detail._ImportRemark1 = remark;
                        _detail._ImportDate1 = item.保期;
                        break;
                    case 2:
                        _detail._ImportRemark2 = remark;
                        _detail._ImportDate2 = item.保期;
                        break;
                    case 3:
                        _detail._ImportRemark3 = remark;
                        _detail._ImportDate3 = item.保期;
                        break;
                    case 4:
                        _detail._ImportRemark4 = remark;
                        _detail._ImportDate4 = item.保期;
                        break;
                }
            }
        }
        /// <summary>
        /// Reads one row of the fourth sheet into a CarInsurance item without touching any contact.
        /// It returns null for a header row or a row where no insured ID was found.
        /// </summary>
        private Models.CarInsurance GetSheet4Items(IRow row)
        {
            List<string> ColName = new List<string>
            {
                "交易日",
                "被保人身分證號",
                "被保人姓名",
                "要保人身分證號",
                "要保人姓名",
                "險種別",
                "車牌",
                "保費",
                "保期",
                "自動續約",
                "明細"
            };
            Models.CarInsurance item = null;
            int NullCell = 0;
            int ContactField = 1;
            bool IsSearch = false;
            for (int m = row.FirstCellNum; m < row.LastCellNum; m++)
            {
                ICell cell = row.GetCell(m);
                if (cell == null)
                    continue;

                string value = cell.ToString().Trim();
                if (item == null)
                {
                    if (ColName.Contains(value))
                        break;

                    if (string.IsNullOrWhiteSpace(value) && !IsSearch)
                    {
                        NullCell++;
                        continue;
                    }

                    IsSearch = true;

                    // NullCell counts the leading blank cells and ContactField is 1, so the
                    // insured ID is expected one cell past the first non-blank cell (trade date),
                    // which is passed over.
                    if (((m - row.FirstCellNum) == (NullCell + ContactField)) && item == null)
                    {
                        item = new Models.CarInsurance
                        {
                            被保人身分證號 = value,
                        };
                        continue;
                    }
                }
                if (item == null)
                    continue;

                // Offsets count from the insured ID: 1 is the insured name, 2 and 3 the
                // policyholder's ID and name, 4 the insurance type, 5 the plate, 6 the premium and
                // 7 the term. Only 1, 5, 6 and 7 are kept.
                int c = (m - (row.FirstCellNum + NullCell + ContactField));
                switch (c)
                {
                    case 1:
                        item.被保人姓名 = value;
                        break;
                    case 5:
                        item.車牌 = value;
                        break;
                    case 6:
                        int pa;
                        // The premium must be plain integer text. Anything else, such as a decimal
                        // or a value with thousands separators, leaves the premium as it was.
                        if (!int.TryParse(value, out pa))
                            continue;
                        item.保費 = pa;
                        break;
                    case 7:
                        // The term may be a range joined by ~. Only the part after the last ~ is
                        // parsed, so start~end is stored as its end date; a value without ~ is
                        // parsed whole, and an unparsable one leaves the term as it was.
                        value = value.Split('~').LastOrDefault();
                        var dt = DateHelper.GetDateFormRepublicEraString(value);
                        if (dt != null)
                        {
                            item.保期 = dt.Value;
                        }
                        break;
                    default:
                        continue;
                }
            }
            // Returned even when only the ID was found; the other fields then keep their defaults.
            return item;
        }
        /// <summary>
        /// Reads one row of the fifth sheet into contact slots 5 and 6. As in GetSheet4Items, the
        /// insured ID is one cell past the first non-blank cell. The following offsets are name
        /// (filled only while blank), the policyholder's ID and name (ignored), insurance type,
        /// premium and term. Unlike the fourth sheet, rows are not grouped, so each row takes its
        /// own slot.
        /// </summary>
        private void Sheet5(IRow row)
        {
            List<string> ColName = new List<string>
            {
                "交易日",
                "被保人身分證號",
                "被保人姓名",
                "要保人身分證號",
                "要保人姓名",
                "險種別",
                "保費",
                "保期",
                "自動續約",
                "明細"
            };
            DetailContact _detail = null;
            int ContactField = 0;
            int Case = 1;
            bool IsSearch = false;
            int slot = 0;
            for (int m = row.FirstCellNum; m < row.LastCellNum; m++)
            {
                ICell cell = row.GetCell(m);
                if (cell == null)
                    continue;

                string value = cell.ToString().Trim();
                if (_detail == null)
                {
                    if (ColName.Contains(value))
                        break;

                    if (string.IsNullOrWhiteSpace(value) && !IsSearch)
                    {
                        // ContactField counts the leading blanks here, and Case adds the one cell
                        // of the trade date before the ID.
                        ContactField++;
                        continue;
                    }

                    IsSearch = true;

                    // With b leading blanks, the ID sits at position b + 1. For example, cells
                    // blank, date, ID give b = 1 and put the ID at cell 2 from FirstCellNum.
                    if (((m - row.FirstCellNum) == (ContactField + Case)) && _detail == null)
                    {
                        _detail = GetContacts(value);
                        continue;
                    }
                }
                if (_detail == null)
                    continue;

                int c = (m - (row.FirstCellNum + ContactField + Case));
                switch (c)
                {
                    case 0:
                        break;
                    case 1:
                        if (!string.IsNullOrWhiteSpace(_detail._Name))
                        {
                            continue;
                        }
                        _detail._Name = value;
                        break;
                    case 4:
                        // A row claims slot 5 while that slot's date is unset, and slot 6 after
                        // it. slot lives for one row, so that row's type, premium and term land in
                        // the same slot. When both slots hold a date, the row's policy is not
                        // stored.
                        if (slot == 0 && 0 == _detail._ImportDate5.CompareTo(DateTime.MinValue))
                        {
                            slot = 5;
                        }
                        else if (slot == 0 && 0 == _detail._ImportDate6.CompareTo(DateTime.MinValue))
                        {
                            slot = 6;
                        }

                        switch (slot)
                        {
                            case 5:
                                // The remark starts with the insurance type in parentheses, and
                                // offset 5 appends the premium, giving for example (X)，保費(800)元.
                                _detail._ImportRemark5 = "(" + value + ")";
                                break;
                            case 6:
                                _detail._ImportRemark6 = "(" + value + ")";
                                break;
                            default:
                                break;
                        }
                        break;
                    case 5:
                        switch (slot)
                        {
                            case 5:
                                // Appended only if offset 4 claimed a slot in this row; otherwise
                                // the premium is dropped.
                                _detail._ImportRemark5 += "，保費(" + value + ")元";
                                break;

                            case 6:
                                _detail._ImportRemark6 += "，保費(" + value + ")元";
                                break;
                            default:
                                break;
                        }

                        break;
                    case 6:
                        // As on the fourth sheet, only the end of a ~ range is parsed. An unparsed
                        // term leaves the slot's date at MinValue, so the next row for this
                        // contact claims the same slot and replaces this remark.
                        value = value.Split('~').LastOrDefault();
                        var dt = DateHelper.GetDateFormRepublicEraString(value);
                        if (dt != null)
                        {
                            switch (slot)
                            {
                                case 5:
                                    _detail._ImportDate5 = dt.Value;
                                    break;
                                case 6:
                                    _detail._ImportDate6 = dt.Value;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    default:
                        continue;
                }
            }
        }
        private Models.CarInsurance GetSheet5Items(IRow row)
        {
            List<string> ColName = new List<string>
            {
                "交易日",
                "被保人身分證號",
                "被保人姓名",
                "要保人身分證號",
                "要保人姓名",
                "險種別",
                "保費",
                "保期",
                "自動續約",
                "明細"
            };
            Models.CarInsurance item = null;
            int NullCell = 0;
            int ContactField = 1;
            bool IsSearch = false;
            for (int m = row.FirstCellNum; m < row.LastCellNum; m++)
            {
                ICell cell = row.GetCell(m);
                if (cell == null)
                    continue;

                string value = cell.ToString().Trim();
                if (item == null)
                {
                    if (ColName.Contains(value))
                        break;

                    if (string.IsNullOrWhiteSpace(value) && !IsSearch)
                    {
                        NullCell = m;
                        continue;
                    }

                    IsSearch = true;

                    if (((m - row.FirstCellNum) == (NullCell + ContactField)) && item == null)
                    {
                        item = new Models.CarInsurance
                        {
                            被保人身分證號 = value,
                        };
                        continue;
                    }
                }
                if (item == null)
                    continue;

                int c = (m - (row.FirstCellNum + NullCell + ContactField));
                switch (c)
                {
                    case 1:
                        item.被保人姓名 = value;
                        break;
                    case 4:
                        item.險種別 = value;
                        break;
                    case 5:
                        int pa;
                        if (!int.TryParse(value, out pa))
                            continue;
                        item.保費 = pa;
                        break;
                    case 6:
                        value = value.Split('~').LastOrDefault();
                        var dt = DateHelper.GetDateFormRepublicEraString(value);
                        if (dt != null)
                        {
                            item.保期 = dt.Value;
                        }
                        break;
                    default:
                        continue;
                }
            }
            return item;
        }

        /// <summary>
        /// 合約生日格式轉日期
        /// </summary>
        /// <param name="dtString"></param>
        /// <returns></returns>
        private string DateTimeParser(string dtString)
        {
            // Turns a date string into yyyy-MM-dd whose year is its last two digits plus 1911; a
            // string the helper cannot parse gives an empty result.
            var dt = Helper.DateHelper.GetDateFormString(dtString);
            if (dt == null)
                return "";

            // For example, if the helper reads 1975-03-04, the year becomes 75 + 1911 = 1986 and
            // the result is 1986-03-04.
            int year = (dt.Value.Year % 100) + 1911;
            return $"{year}-{dt.Value:MM-dd}";
        }
        private bool Isphonenumber(string value)
        {
            string number = value.Replace("-", "");
            return Isnumber(number);
        }
        private bool Isnumber(string value)
        {
            int p;
            return int.TryParse(value, out p);
        }
        /// <summary>
        /// True when the text parses as a date under the current culture and its year is not 1, the
        /// year of DateTime.MinValue.
        /// </summary>
        private bool IsDate(string value)
        {
            DateTime dt;
            if (DateTime.TryParse(value, out dt)
                && dt.Year != DateTime.MinValue.Year)
                return true;

            return false;
        }

        private DetailContact GetContacts(string _CID)
        {
            // IDs are matched with exact string equality, so the same ID with a different case
            // makes a second contact. Callers pass trimmed cell text, so surrounding spaces do not
            // matter.
            DetailContact info = ContactsList.Where(x => x._EntyID == _CID).FirstOrDefault();
            if (info == null)
            {
                info = new DetailContact
                {
                    _EntyID = _CID,
                };
                // AddContact is the only place in this class where a contact is added; the new
                // contact starts with only its ID set.
                AddContact(info);
            }
            else
            {
                return info;
            }
            return info;
        }
        #region NPOI
        private IWorkbook Getwb(System.IO.FileStream fs)
        {
            // The format is chosen by ".xlsx", in any case, anywhere in the path. Everything else is
            // opened with HSSFWorkbook.
            if (m_filename.ToLower().Contains(".xlsx"))
                return new XSSFWorkbook(fs);
            else
                return new HSSFWorkbook(fs);
        }
        /// <summary>
        /// Collects sheet names in index order. Any exception while reading them gives an empty
        /// list, which GetSyralorContacts treats as a workbook with no sheets.
        /// </summary>
        public List<string> GetSheets(IWorkbook wb)
        {
            try
            {
                List<string> sheets = new List<string>();
                List<ISheet> tabsheets = new List<ISheet>();
                for (int i = 0; i < wb.NumberOfSheets; i++)
                {
                    tabsheets.Add(wb.GetSheetAt(i));
                }
                foreach (ISheet sheet in tabsheets)
                {
                    sheets.Add(sheet.SheetName);
                }
                return sheets;
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }
        #endregion
    }
}
