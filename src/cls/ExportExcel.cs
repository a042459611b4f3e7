/*
 * Reads contacts from a spreadsheet file chosen at construction, in either the older binary
 * workbook format or the newer .xlsx format, and turns each data row into a DetailContact. A
 * caller first lists sheets through GetSheets and gets a sheet's header names through GetColumn.
 * It may then check IsInitFile, and finally passes GetContactList a map from field keys to header
 * names. Every read reopens the file named by m_filename. ReadColumn and ReadExcel trim and
 * lowercase header names the same way, so names picked from GetColumn match the DataTable column
 * names. Phone cells are normalized by FormatPhoneNum and DisplayPhoneNum, while date, gender and
 * typed cells go through the GetValue and GetDataValue helpers.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ContactsImport.cls
{
    public class ExportExcel : ExportBase
    {
        /// <summary>
        /// Path of the workbook. Each read opens it anew, and Getwb and GetformulaEvaluator both
        /// pick the format from this name.
        /// </summary>
        string m_filename = "";

        /// <summary>
        /// The user id is stored only as the result of Encryption.MD5Encrypt.
        /// </summary>
        public ExportExcel(string userid, string filename)
        {
            _UserID = Encryption.MD5Encrypt(userid);
            _ExportType = DetailContact.ContactSourceType.Excel;
            m_filename = filename;
        }

        public List<string> GetSheets
        {
            get
            {
                // The file is read again on each access. An unreadable or locked file gives an
                // empty list, not an exception.
                return ReadSheetName(m_filename);
            }
        }

        public List<string> GetColumn(string sheetName)
        {
            // The leading blank entry stands for no column chosen. For headers "Name" and " Mail "
            // the result is "", "name", "mail".
            List<string> li = new List<string>
            {
                ""
            };
            li.AddRange(ReadColumn(sheetName));

            return li;
        }
        public string IsInitFile
        {
            get
            {
                // An empty string means the file is ready; any other value is the message to show.
                // Only the first sheet is checked for repeated headers.
                List<string> sheets = GetSheets;

                if (sheets.Count == 0)
                {
                    return "無資料可匯入或請確認檔案已關閉才可進行匯入";
                }

                if (IsColumnRepeat(sheets[0]))
                {
                    return "Excel欄位重複，請整理後再行匯入!!!";
                }

                return ""; 
            }
        }


        public bool IsColumnRepeat(string sheetname)
        {
            // Headers are already lowercased, so "Name" and "NAME" count as a repeat. The leading
            // blank entry cannot collide, because ReadColumn drops blank headers. Repeats matter
            // because ReadExcel adds one DataTable column per header, and a DataTable rejects a
            // repeated column name.
            List<string> li = GetColumn(sheetname);
            List<string> filteredLi = li.Distinct().ToList();

            //檢查是否重複?
            if (filteredLi.Count != li.Count)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Columns maps each EColumnKeyExcel name, and each EColumn_ImportDate and
        /// EColumn_ImportDesc name, to a lowercased header name, or to an empty string when
        /// unmapped. Every key looked up must be present, because the dictionary indexer throws
        /// otherwise.
        /// </summary>
        public List<DetailContact> GetContactList(Dictionary<string, string> Columns)
        {
            //取得表單名稱
            string _sheet = GetKeyValue("", EColumnKeyExcel.cbbSheet, Columns);

            // The cbbRemark entry also acts as a mode switch: it holds either a header name or the
            // literal value OtherAllList.
            bool otherAll = (GetKeyValue("", EColumnKeyExcel.cbbRemark, Columns) == "OtherAllList");
            // With OtherAllList the remark gathers every column no box maps, as "header:value".
            List<string> noUse = otherAll ? GetNoUseColumn(_sheet, Columns) : new List<string>();

            // ReadExcel does not catch errors, so a missing sheet or an unreadable file throws out
            // of this method.
            DataTable dt = ReadExcel(_sheet);

            foreach (DataRow row in dt.Rows)
            {
                DetailContact dc = new DetailContact();
                // Two mapped columns are concatenated, so "A" and "123456789" give "A123456789".
                // An unmapped part contributes the current _EntyID value instead.
                dc._EntyID = GetValue(dc._EntyID, EColumnKeyExcel.cbbEntyID, row, Columns) + GetValue(dc._EntyID, EColumnKeyExcel.cbbEntyID2, row, Columns);
                dc._Name = GetValue(dc._Name, EColumnKeyExcel.cbbName, row, Columns);
                dc._EName = GetValue(dc._EName, EColumnKeyExcel.cbbEName, row, Columns);
                dc._NickName = GetValue(dc._NickName, EColumnKeyExcel.cbbNickName, row, Columns);
                // Phones are read raw and then normalized. For example, "+886 912 345 678" ends up
                // as "0912-345-678" after FormatPhoneNum and DisplayPhoneNum.
                string ph = GetValue(dc._CellPhone, EColumnKeyExcel.cbbCellPhone, row, Columns);
                dc._CellPhone = DisplayPhoneNum(ph);
                string ph2 = GetValue(dc._CellPhone2, EColumnKeyExcel.cbbCellPhone2, row, Columns);
                dc._CellPhone2 = DisplayPhoneNum(ph2);
                dc._Mail = GetValue(dc._Mail, EColumnKeyExcel.cbbMail, row, Columns);
                dc._Mail2 = GetValue(dc._Mail2, EColumnKeyExcel.cbbMail2, row, Columns);
                // The birthday is kept as the string clsVC.GetDateByString returns, not as a
                // DateTime.
                dc._Birthday = GetDataValue(dc._Birthday, EColumnKeyExcel.cbbBirthday, row, Columns);
                dc._Gender = GetGenderValue(dc._Gender, EColumnKeyExcel.cbbGender, row, Columns);
                dc._UnderTime = GetValue(dc._UnderTime, EColumnKeyExcel.cbbUnderTime, row, Columns);
                dc._UnderPlace = GetValue(dc._UnderPlace, EColumnKeyExcel.cbbUnderPlace, row, Columns);
                dc._HomePhone = GetValue(dc._HomePhone, EColumnKeyExcel.cbbHomePhone, row, Columns);
                dc._HomeFax = GetValue(dc._HomeFax, EColumnKeyExcel.cbbHomeFax, row, Columns);
                dc._HomeAddr = GetValue(dc._HomeAddr, EColumnKeyExcel.cbbHomeAddr, row, Columns);
                dc._CompanyName = GetValue(dc._CompanyName, EColumnKeyExcel.cbbCompanyName, row, Columns);
                dc._Department = GetValue(dc._Department, EColumnKeyExcel.cbbDepartment, row, Columns);
                dc._Titles = GetValue(dc._Titles, EColumnKeyExcel.cbbTitles, row, Columns);
                dc._CompanyPhone = GetValue(dc._CompanyPhone, EColumnKeyExcel.cbbCompanyPhone, row, Columns);
                dc._CompanyFax = GetValue(dc._CompanyFax, EColumnKeyExcel.cbbCompanyFax, row, Columns);
                dc._CompanyAddr = GetValue(dc._CompanyAddr, EColumnKeyExcel.cbbCompanyAddr, row, Columns);
                List<DateTime> li = new List<DateTime>();
                // Casting the loop index to the enum requires its members to be numbered from 0 up
                // to the count minus one. Each member name is then used as a key into Columns, and
                // an unmapped or blank date stays DateTime.MinValue.
                for (int i = 0; i < Enum.GetNames(typeof(EColumn_ImportDate)).Length; i++)
                {
                    EColumn_ImportDate _eColumn = (EColumn_ImportDate)i;
                    li.Add(GetValue(DateTime.MinValue, _eColumn.ToString(), row, Columns));
                }
                dc.SetImportDate(li);

                List<string> li2 = new List<string>();
                for (int i = 0; i < Enum.GetNames(typeof(EColumn_ImportDesc)).Length; i++)
                {
                    EColumn_ImportDesc _eColumn = (EColumn_ImportDesc)i;
                    // Descriptions default to an empty string when unmapped.
                    li2.Add(GetValue("", _eColumn.ToString(), row, Columns));
                }
                dc.SetImportDesc(li2);
                dc._WebSite = GetValue(dc._WebSite, EColumnKeyExcel.cbbWebSite, row, Columns);

                dc._Group = GetValue(dc._Group, EColumnKeyExcel.cbbGroup, row, Columns);
                dc._Loyalty = GetValue(dc._Loyalty, EColumnKeyExcel.cbbloyalty, row, Columns);
                dc._IsSubscribe = GetValue(dc._IsSubscribe, EColumnKeyExcel.cbbsubscribe, row, Columns);

                // Only non-empty cells are listed, joined by commas. If the unused headers note
                // and vip hold "x" and "", the remark is "note:x". The noUse names come from
                // ReadColumn in the same lowercased form as the DataTable columns, so row[x] finds
                // them.
                dc._Remark = otherAll ? string.Join(",", noUse.Where(x => row[x].ToString() != "").Select(x => x + ":" + row[x])) : GetValue(dc._Remark, EColumnKeyExcel.cbbRemark, row, Columns);


                AddContact(dc);
            }
            return ContactsList;

        }



        /// <summary>
        /// 取得讀取excel物件
        /// </summary>
        private IWorkbook Getwb(FileStream fs)
        {
            // ".xlsx" in any case, anywhere in the path, opens the newer format. Any other name is
            // opened as the older binary .xls format.
            if (m_filename.ToLower().Contains(".xlsx"))
            {
                return new XSSFWorkbook(fs);
            }
            else
            {
                return new HSSFWorkbook(fs);
            }
        }

        /// <summary>
        /// 取得公式計算格式
        /// </summary>
        private IFormulaEvaluator GetformulaEvaluator(IWorkbook book)
        {
            // Any failure returns null. ReadExcel then falls back to reading StringCellValue for
            // each formula cell.
            try
            {
                if (m_filename.ToLower().Contains(".xlsx"))
                {
                    return new XSSFFormulaEvaluator(book);
                }
                else
                {
                    return new HSSFFormulaEvaluator(book);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 取得sheetname清單
        /// </summary>
        private List<string> ReadSheetName(string DataSource)
        {
            try
            {
                List<string> li = new List<string>();

                // This fails while another program holds the file open for writing. The catch then
                // returns an empty list.
                using (FileStream fs = new FileStream(DataSource, FileMode.Open, FileAccess.Read))
                {

                    IWorkbook wb = Getwb(fs);
                    List<ISheet> iSheets = new List<ISheet>();

                    // Sheet names come back in workbook order.
                    for (int i = 0; i < wb.NumberOfSheets; i++)
                    {
                        iSheets.Add(wb.GetSheetAt(i));
                    }

                    foreach (ISheet sheet in iSheets)
                    {
                        li.Add(sheet.SheetName);
                    }
                    return li;
                }
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }


        /// <summary>
        /// 讀取欄位清單
        /// </summary>
        private List<string> ReadColumn(string SheetName)
        {
            List<string> li = new List<string>();
            try
            {
                using (FileStream fs = new FileStream(m_filename, FileMode.Open, FileAccess.Read))
                {

                    IWorkbook wb = Getwb(fs);

                    // Only the first row is read, and it is treated as the header.
                    IRow headerRow = wb.GetSheet(SheetName).GetRow(0);
                    // LastCellNum is one past the last cell index, so the loop's < bound still
                    // reaches the last cell.
                    int cellCount = headerRow.LastCellNum;

                    for (int j = headerRow.FirstCellNum; j < cellCount; j++)
                    {
                        ICell cell = headerRow.GetCell(j);
                        // Missing and blank header cells are skipped, so positions in this list do
                        // not match cell positions. ReadExcel instead fills those gaps with
                        // placeholder columns.
                        if (cell != null && !string.IsNullOrEmpty(cell.ToString().Trim()))
                        {
                            li.Add(headerRow.GetCell(j).ToString().Trim().ToLower());
                        }
                    }
                }

                return li;
            }
            catch (Exception e)
            {
                // Any failure is printed to the console and becomes an empty list, so GetColumn
                // and IsInitFile see no headers rather than an exception.
                Console.WriteLine(e.ToString());
                return new List<string>();
            }


        }

        /// <summary>
        /// 取得<未引用>欄位
        /// </summary>
        private List<string> GetNoUseColumn(string sheet, Dictionary<string, string> Columns)
        {
            // List.Remove drops only the first match. Mapped values that are not headers, such as
            // the sheet name or OtherAllList, remove nothing. For headers name, mail and note with
            // only name mapped, the result is mail and note.
            List<string> temp = ReadColumn(sheet);
            List<string> li = Columns.Select(x => x.Value).ToList();

            foreach (var it in li)
            {
                temp.Remove(it);
            }


            return temp;

        }

        /// <summary>
        /// 讀取Excel
        /// </summary>
        private DataTable ReadExcel(string SheetName)
        {
            // Unlike ReadColumn and ReadSheetName, this method does not catch failures.
            using (FileStream fs = new FileStream(m_filename, FileMode.Open, FileAccess.Read))
            {

                IWorkbook wb = Getwb(fs);
                ISheet sheet = wb.GetSheet(SheetName);
                IFormulaEvaluator fe = GetformulaEvaluator(wb);

                System.Data.DataTable table = new System.Data.DataTable();
                IRow headerRow = sheet.GetRow(0);
                int cellCount = headerRow.LastCellNum;

                for (int j = headerRow.FirstCellNum; j < cellCount; j++)
                {
                    // Blank header cells still get a temp_col_j placeholder column, so table
                    // columns stay in step with cell positions. Header names are trimmed and
                    // lowercased as in ReadColumn, so mappings chosen from GetColumn match.
                    ICell cell = headerRow.GetCell(j);
                    if (cell != null && !string.IsNullOrEmpty(cell.ToString().Trim()))
                    {
                        table.Columns.Add(new DataColumn(headerRow.GetCell(j).ToString().Trim().ToLower()));
                    }
                    else
                        table.Columns.Add(string.Format("temp_col_{0}", j));
                }
                // Data rows start after the header. Rows the sheet has no record of come back null
                // and are skipped; every other row becomes a DataRow, even when all its cells are
                // blank.
                for (int i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i);
                    if (row != null)
                    {
                        DataRow dataRow = table.NewRow();

                        for (int j = headerRow.FirstCellNum; j < cellCount; j++)
                        {
                            // A missing cell leaves the field as DBNull, which GetValue reads as
                            // an empty string.
                            if (row.GetCell(j) != null)
                            {

                                // The cell index is shifted by the header's first cell so it lines
                                // up with the table column. With the header starting at index 2,
                                // cell 4 goes to column 2.
                                int _j = headerRow.FirstCellNum == 0 ? j : j - headerRow.FirstCellNum;
                                ICell cs = row.GetCell(j);
                                switch (cs.CellType)
                                {
                                    case CellType.Formula:
                                        if (fe != null)
                                        {
                                            // The formula is evaluated here. Results that are not
                                            // a string, number or boolean, such as errors or
                                            // blanks, fall back to StringCellValue.
                                            CellValue val = fe.Evaluate(cs);
                                            if (val.CellType == CellType.String)
                                                dataRow[_j] = val.StringValue;
                                            else if (val.CellType == CellType.Numeric)
                                                dataRow[_j] = val.NumberValue.ToString();
                                            else if (val.CellType == CellType.Boolean)
                                                dataRow[_j] = val.BooleanValue.ToString();
                                            else
                                                dataRow[_j] = cs.StringCellValue;
                                        }
                                        else
                                            dataRow[_j] = cs.StringCellValue;
                                        break;
                                    case CellType.Numeric:
                                        // Date-formatted numbers are stored as DateTime and other
                                        // numbers as double. Either is turned back into text when
                                        // GetValue later calls ToString.
                                        if (DateUtil.IsCellDateFormatted(cs))
                                        {
                                            dataRow[_j] = cs.DateCellValue;
                                        }
                                        else
                                        {
                                            dataRow[_j] = cs.NumericCellValue;
                                        }
                                        break;
                                    default:
                                        // Strings, booleans and all other cell types use the
                                        // cell's text, trimmed.
                                        dataRow[_j] = cs.ToString().Trim();
                                        break;
                                }
                            }

                        }
                        table.Rows.Add(dataRow);
                    }
                }

                return table;
            }


        }

        /// <summary>
        /// The number is first normalized by FormatPhoneNum. A ten-digit number starting with 09 is
        /// then grouped as 0000-000-000; the zero placeholders restore the leading zero lost in the
        /// long conversion, so "0912345678" gives "0912-345-678". A number matching no branch comes
        /// back as FormatPhoneNum left it. An exception is written to the console, and the current
        /// Phone value is returned.
        /// </summary>
        private string DisplayPhoneNum(string Phone)
        {
            try
            {
                Phone = FormatPhoneNum(Phone);
                if (Phone.Length == 10 && Phone.Substring(0, 2) == "09")
                {
                    long _p = Convert.ToInt64(Phone);
                    return _p.ToString("0000-000-000");
                }
                else if (Phone.Length == 12 && Phone.Substring(0, 4) == "8869")
                {
                    long _p = Convert.ToInt64(Phone);
                    return _p.ToString("000 000-000-000");
                }
                else if (Phone.Length == 14 && Phone.Substring(0, 4) == "008869")
                {
                    long _p = Convert.ToInt64(Phone);
                    return _p.ToString("00000 000-000-000");
                }
                else if (Phone == "")
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                Console.Write(e.ToString());
            }
            return Phone;

        }

        /// <summary>
        /// Every non-digit is stripped, then three mobile forms are rewritten as 09 followed by
        /// eight digits. "912345678", "886912345678" and "00886912345678" all become "0912345678".
        /// A leading plus is restored only when none of these forms matched, so "+1 555 010"
        /// becomes "+1555010".
        /// </summary>
        private string FormatPhoneNum(string Phone)
        {
            bool otherCountry = false;
            // The plus is noted here, before the digits-only replace below removes it.
            if (Phone.Length > 0)
            {
                if (Phone.Substring(0, 1) == "+")
                {
                    otherCountry = true;
                }
            }
            Phone = Regex.Replace(
                Phone,
                 @"[^\d]*",
                 string.Empty,
                 RegexOptions.IgnoreCase);

            if (Phone.Length == 9 && Phone.Substring(0, 1) == "9") //9
            {
                return string.Format("0{0}", Phone);
            }
            else if (Phone.Length == 12 && Phone.Substring(0, 4) == "8869") //886
            {
                return string.Format("09{0}", Phone.Substring(4, 8));
            }
            else if (Phone.Length == 14 && Phone.Substring(0, 6) == "008869") //008869
            {
                return string.Format("09{0}", Phone.Substring(6, 8));
            }
            if (otherCountry)
            {
                Phone = "+" + Phone;
            }
            return Phone;
        }

        /// <summary>
        /// Returns the mapped text itself, not a cell value. It is used for entries like the sheet
        /// name and the remark mode, and an empty mapping yields str.
        /// </summary>
        private string GetKeyValue(string str, EColumnKeyExcel key, Dictionary<string, string> Cols)
        {
            string keyHeader = Cols[key.ToString()];
            if (!string.IsNullOrEmpty(keyHeader))
            {
                return keyHeader;
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// An empty mapping returns the caller's default str. Otherwise it returns the named
        /// column's cell as text, with DBNull giving "". The mapped header must be a column of the
        /// DataTable, or the DataRow indexer throws.
        /// </summary>
        private string GetValue(string str, EColumnKeyExcel key, DataRow row, Dictionary<string, string> Cols)
        {
            string keyHeader = Cols[key.ToString()];
            if (!string.IsNullOrEmpty(keyHeader))
            {
                return row[keyHeader].ToString();
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// Same lookup as above, but keyed by a plain string, as used for the EColumn_ImportDesc
        /// member names.
        /// </summary>
        private string GetValue(string str, string key, DataRow row, Dictionary<string, string> Cols)
        {
            string keyHeader = Cols[key];
            if (!string.IsNullOrEmpty(keyHeader))
            {
                return row[keyHeader].ToString();
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// Blank or non-integer text keeps the passed value, so "12" gives 12 while "12.5" keeps
        /// value.
        /// </summary>
        private Int32 GetValue(Int32 value, EColumnKeyExcel key, DataRow row, Dictionary<string, string> Cols)
        {
            string str = GetValue("", key, row, Cols);
            if (!string.IsNullOrWhiteSpace(str))
            {
                Int32 num = 0;
                if (Int32.TryParse(str, out num))
                {
                    return num;
                }
            }
            return value;
        }

        /// <summary>
        /// Keeps digits only, without the plus handling or mobile rewriting of FormatPhoneNum, so
        /// "+886-912" gives "886912".
        /// </summary>
        private string GetPhoneValue(string str, EColumnKeyExcel key, DataRow row, Dictionary<string, string> Cols)
        {
            string keyHeader = Cols[key.ToString()];
            if (!string.IsNullOrEmpty(keyHeader))
            {
                var temp = row[keyHeader].ToString();
                var strPhone = Regex.Replace(temp, @"[^\d]", "");
                return strPhone;
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// Boolean.TryParse accepts only true or false, in any letter case, so "1" or "Y" keep
        /// value.
        /// </summary>
        private Boolean GetValue(Boolean value, EColumnKeyExcel key, DataRow row, Dictionary<string, string> Cols)
        {
            string str = GetValue("", key, row, Cols);
            if (!string.IsNullOrWhiteSpace(str))
            {
                Boolean boo = false;
                if (Boolean.TryParse(str, out boo))
                {
                    return boo;
                }
            }
            return value;
        }

        /// <summary>
        /// Text goes through GetDataValue and then DateTime.Parse, which throws FormatException on
        /// a string it cannot read. Nothing here catches that, so it ends the GetContactList call.
        /// </summary>
        private DateTime GetValue(DateTime dt, EColumnKeyExcel key, DataRow row, Dictionary<string, string> Cols)
        {
            string str = GetDataValue("", key, row, Cols);
            if (!string.IsNullOrWhiteSpace(str))
            {
                return DateTime.Parse(str);
            }

            return dt;
        }
        /// <summary>
        /// Same conversion keyed by a plain string, as used for the EColumn_ImportDate member
        /// names.
        /// </summary>
        private DateTime GetValue(DateTime dt, string key, DataRow row, Dictionary<string, string> Cols)
        {
            string str = GetDataValue("", key, row, Cols);
            if (!string.IsNullOrWhiteSpace(str))
            {
                return DateTime.Parse(str);
            }

            return dt;
        }


        /// <summary>
        /// A blank cell or an unmapped key keeps str. Any other text is mapped by
        /// clsVC.GetGenderType.
        /// </summary>
        private Int32 GetGenderValue(Int32 str, EColumnKeyExcel key, DataRow row, Dictionary<string, string> Cols)
        {
            string GenderValue = GetValue("", key, row, Cols);
            if (!string.IsNullOrWhiteSpace(GenderValue))
            {
                return clsVC.GetGenderType(GenderValue);

            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// A blank cell or an unmapped key keeps str. Any other text is passed to
        /// clsVC.GetDateByString, and its result is returned as is.
        /// </summary>
        private string GetDataValue(string str, EColumnKeyExcel key, DataRow row, Dictionary<string, string> Cols)
        {
            string DateStr = GetValue("", key, row, Cols);
            if (!string.IsNullOrWhiteSpace(DateStr))
            {
                return clsVC.GetDateByString(DateStr);

            }
            else
            {
                return str;
            }
        }

        private string GetDataValue(string str, string key, DataRow row, Dictionary<string, string> Cols)
        {
            string DateStr = GetValue("", key, row, Cols);
            if (!string.IsNullOrWhiteSpace(DateStr))
            {
                return clsVC.GetDateByString(DateStr);

            }
            else
            {
                return str;
            }
        }
    }
}
