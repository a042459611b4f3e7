/*
 * Builds an .xlsx workbook in memory with one worksheet named "Result" and returns it as a stream.
 * The data comes from one or two object lists or from a DataTable. Lists go through ListToExcel,
 * which writes a header from the public properties of T, then the rows, then optional date
 * formats. DataTables go through DataTableToExcel, which writes a header, draws borders and can
 * add a SUM row. Both paths call GenerateSequence to turn a column count into a column letter for
 * A1-style ranges, and GenerateHeaderStyle to colour the header row.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ContactsImport.Helper.EPPlus
{
    public class EPPlusFactory
    {
        /// <summary>
        /// Only ListToExcel reads this value: None leaves DateTime columns with the default format,
        /// and Date or DateTime sets a yyyy-MM-dd pattern on them, with or without the time.
        /// </summary>
        public enum DateTimeFormat : short
        {
            None = 0,
            Date = 1,
            DateTime = 2
        }

        public static Stream ToExcel<T>(IEnumerable<T> ListA)
        {
            return ToExcel(ListA, DateTimeFormat.None);
        }
        /// <summary>
        /// The package is disposed when the using block ends, but by then its bytes are already
        /// copied into a new MemoryStream. The caller gets a stream at position 0 that does not
        /// depend on the package.
        /// </summary>
        public static Stream ToExcel<T>(IEnumerable<T> ListA, DateTimeFormat format)
        {
            using (ExcelPackage pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add("Result");
                ListToExcel(ListA, 1, format, ref ws);
                Stream stream = new MemoryStream(pck.GetAsByteArray());
                return stream;
            }
        }

        public static Stream ToExcel<T1, T2>(IEnumerable<T1> ListA, IEnumerable<T2> ListB)
        {
            return ToExcel(ListA, ListB, DateTimeFormat.None);
        }
        public static Stream ToExcel<T1, T2>(IEnumerable<T1> ListA, IEnumerable<T2> ListB, DateTimeFormat format)
        {
            using (ExcelPackage pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add("Result");

                ListToExcel(ListA, 1, format, ref ws);

                // The second list starts two rows below the end of the first. For example, if
                // ListA has 5 items, its header is row 1 and its data rows 2–6, row 7 is blank,
                // and ListB's header goes on row 8.
                ListToExcel(ListB, ListA.Count() + 3, format, ref ws);

                Stream stream = new MemoryStream(pck.GetAsByteArray());
                return stream;
            }
        }

        /// <summary>
        /// Header cells always come from typeof(T).GetProperties() in order, so column i+1 holds
        /// property i. Header styling always runs, even for an empty list.
        /// </summary>
        private static void ListToExcel<T>(IEnumerable<T> ListA, int StartRow, DateTimeFormat format, ref ExcelWorksheet ws)
        {
            var modelType = typeof(T);
            PropertyInfo[] properties = modelType.GetProperties();
            int Len = properties.Count();

            for (int i = 0; i < Len; i++)
            {
                ws.Cells[StartRow, i + 1].Value = properties[i].Name;
            }

            if (ListA.Count() > 0)
            {
                // Data rows start one row below the header row written above. For an empty list
                // the data load and all date formatting are skipped.
                ws.Cells[$"A{StartRow + 1}"].LoadFromCollection(ListA);
                if (format != DateTimeFormat.None)
                {
                    // Whether a column is a date is checked on the runtime type of the first
                    // element, looked up by property name.
                    var obj = ListA.FirstOrDefault();
                    for (int i = 0; i < Len; i++)
                    {
                        if (obj.GetType().GetProperty(properties[i].Name).PropertyType == typeof(DateTime) ||
                            obj.GetType().GetProperty(properties[i].Name).PropertyType == typeof(DateTime?))
                        {
                            // The format is set on the whole worksheet column. In the two-list
                            // layout it therefore also covers the other list's cells in that
                            // column.
                            if (format == DateTimeFormat.Date) ws.Column(i + 1).Style.Numberformat.Format = "yyyy-MM-dd";
                            if (format == DateTimeFormat.DateTime) ws.Column(i + 1).Style.Numberformat.Format = "yyyy-MM-dd HH:mm:ss";
                        }
                    }
                }
            }

            // With Len = 3 this gives "C", so the styled header range is A1:C1 when StartRow is 1.
            string NextCol = GenerateSequence(Len);
            string HeaderRange = $"A{StartRow}:{NextCol}{StartRow}";
            GenerateHeaderStyle(HeaderRange, ref ws);
        }

        public static Stream ToExcel(DataTable dt)
        {
            using (ExcelPackage pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add("Result");

                DataTableToExcel(dt, 1, false, ref ws);

                Stream stream = new MemoryStream(pck.GetAsByteArray());
                return stream;
            }
        }

        /// <summary>
        /// Layout trace with 2 titles, DisplayDate true and 10 data rows: titles on rows 1–2, date
        /// on row 3, table header on row 4, data on rows 5–14, sum row on 15, footer on row 16.
        /// </summary>
        public static Stream ToExcel(List<string> Titles, DataTable dt, List<string> Footers, bool DisplayDate)
        {
            using (ExcelPackage pck = new ExcelPackage())
            {
                var ws = pck.Workbook.Worksheets.Add("Result");

                //設置標題
                int startRow = 1;
                // Title rows, and the footer below, are merged from A to this column, so they span
                // the table's full width.
                string NextCol = GenerateSequence(dt.Columns.Count);
                foreach (string title in Titles)
                {
                    string range = $"A{startRow}:{NextCol}{startRow}";
                    TitleValue(range, title, ref ws);
                    startRow++;
                }

                //為標題增加一筆日期標示
                if (DisplayDate)
                {
                    string line = $"日期：{DateTime.Now.ToString("yyyy-MM-dd")}";
                    // The date goes in the table's last column and uses up one row. The
                    // post-increment moves the table down by one row.
                    string FooterCell = $"{NextCol}{startRow++}";
                    ws.Cells[FooterCell].Value = line;
                    ws.Cells[FooterCell].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                }

                //設置資料
                DataTableToExcel(dt, startRow++, true, ref ws);

                //為資料底下增加標示
                startRow = startRow + dt.Rows.Count + 1;
                // The post-increment followed by startRow - 1 puts both ends on the same row, so
                // the merged footer is one row wide.
                string FooterRange = $"A{startRow++}:{NextCol}{startRow - 1}";
                string footer = string.Join("：　　　", Footers) + "：　　　";
                FooterLine(FooterRange, footer, ref ws);

                Stream stream = new MemoryStream(pck.GetAsByteArray());
                return stream;
            }
        }

        private static void DataTableToExcel(DataTable dt, int StartRow, bool HaveSumRow, ref ExcelWorksheet ws)
        {
            // With no rows, the column names are not written at all. The header styling and
            // borders below are still applied to the empty cells.
            if (dt.Rows.Count > 0)
            {
                ws.Cells[$"A{StartRow}"].LoadFromDataTable(dt, true);
            }

            string NextCol = GenerateSequence(dt.Columns.Count);
            string HeaderRange = $"A{StartRow}:{NextCol}{StartRow}";
            GenerateHeaderStyle(HeaderRange, ref ws);

            // The bordered block covers the header row plus every data row, but not the sum row
            // added below.
            string ContentRange = $"A{StartRow}:{NextCol}{StartRow + dt.Rows.Count}";
            ws.Cells[ContentRange].Style.Border.Top.Style = ExcelBorderStyle.Thin;
            ws.Cells[ContentRange].Style.Border.Left.Style = ExcelBorderStyle.Thin;
            ws.Cells[ContentRange].Style.Border.Right.Style = ExcelBorderStyle.Thin;
            ws.Cells[ContentRange].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;

            if (HaveSumRow)
            {
                int vert = StartRow + dt.Rows.Count + 1;
                ws.Cells[vert, 1].Value = "合計";
                // The loop starts at column 2 because column 1 holds the 合計 label. For example,
                // with StartRow 4 and 10 rows, i = 1 gives the formula SUM(B5:B14) in B15.
                for (int i = 1; i < dt.Columns.Count; i++)
                {
                    var GenerateHor = GenerateSequence(i + 1);
                    var range = $"{GenerateHor}{StartRow + 1}:{GenerateHor}{StartRow + dt.Rows.Count}";
                    ws.Cells[range].Style.Numberformat.Format = "#,##0";
                    ws.Cells[vert, (i + 1)].Formula = $"SUM({range})";
                }
            }
        }

        /// <summary>
        /// Bold white text on a solid RGB(79,129,189) fill. Disposing the ExcelRange at the end of
        /// the using block leaves the worksheet's style values in place.
        /// </summary>
        private static void GenerateHeaderStyle(string HeaderRange, ref ExcelWorksheet ws)
        {
            using (ExcelRange r = ws.Cells[HeaderRange])
            {
                r.Style.Font.Bold = true;
                r.Style.Fill.PatternType = ExcelFillStyle.Solid;
                r.Style.Fill.BackgroundColor.SetColor(Color.FromArgb(79, 129, 189));
                r.Style.Font.Color.SetColor(Color.White);
            }
        }
        private static void TitleValue(string HeaderRange, string title, ref ExcelWorksheet ws)
        {
            // Merging the span first lets the title centre across every table column.
            ws.Cells[HeaderRange].Merge = true;
            ws.Cells[HeaderRange].Value = title;
            ws.Cells[HeaderRange].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            ws.Cells[HeaderRange].Style.Font.Size = 14;
            ws.Cells[HeaderRange].Style.Font.Bold = true;
        }
        private static void FooterLine(string FooterCell, string footer, ref ExcelWorksheet ws)
        {
            ws.Cells[FooterCell].Merge = true;
            ws.Cells[FooterCell].Value = footer;
            ws.Cells[FooterCell].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            ws.Cells[FooterCell].Style.Font.Size = 10;
            ws.Cells[FooterCell].Style.Font.Bold = true;
        }

        /// <summary>
        /// 生成連續字串數值 A~Z 之後 AA~AZ
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        private static string GenerateSequence(int num)
        {
            string cell = string.Empty;
            if (num > 0)
            {
                // The decrement makes the count zero-based before the first letter is taken. Trace
                // for 28: 27 gives 'B' and leaves 1, the in-loop decrement gives 0, which becomes
                // 'A', so the result is "AB". A count of 0 skips the decrement and also returns
                // "A".
                num--;
            }
            while (true)
            {
                //已1為起始值先轉換換A列的字元 2~ A,B,C... 28~ AA,AB,AC...
                //利用Chr(A) = 65 對應ASCII，之後按照數量遞增進行對應
                var n = (num % 26) + 65;
                num = num / 26;
                char c = (char)n;
                cell = c + cell;

                // Each higher letter is also zero-based, so the quotient is reduced by one before
                // the next pass. The loop stops once the quotient reaches 0.
                if (num > 0)
                {
                    num--;
                }
                else if (num == 0)
                {
                    break;
                }
            }

            return cell;
        }
    }
}
