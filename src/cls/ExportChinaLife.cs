/*
 * Reads the Customer table of a Jet database file through OLE DB and turns each row with an IDNo
 * into a contact, converting the sex text and the split birth-date fields. The constructor passes
 * the user id through Encryption.MD5Encrypt, and AddContact stamps the result on each contact. The
 * method returns the shared ContactsList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;

namespace ContactsImport.cls
{
    /// <summary>
    /// 匯出 中國人壽 聯絡人簿
    /// </summary>
    public class ExportChinaLife : ExportBase
    {
        /// <summary>
        /// {0} receives the database file path through String.Format in GetChinalifeContacts.
        /// </summary>
        string _connectionStr = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                      "Persist Security Info=False; Data Source={0}; Jet OLEDB:Database Password=<DATABASE_PASSWORD>";
        public ExportChinaLife(string userid)
        {
            _UserID = Encryption.MD5Encrypt(userid);
            _ExportType = DetailContact.ContactSourceType.ChinaLife;
        }
        /// <summary>
        /// Rows with a blank IDNo are skipped. Any exception returns an empty list with the reason in
        /// ErrorMessage, but the rows added before the failure stay in ContactsList.
        /// </summary>
        public List<DetailContact> GetChinalifeContacts(string path)
        {
            List<DetailContact> contacts = new List<DetailContact>();
            string query = "Select * from Customer";
            try
            {
                // The adapter opens and closes the connection itself during Fill, so no explicit
                // connection handling is needed.
                OleDbDataAdapter da = new OleDbDataAdapter(query, String.Format(_connectionStr, path));
                System.Data.DataTable dt = new System.Data.DataTable("Customer");
                da.Fill(dt);
                foreach (DataRow dr in dt.Rows)
                {
                    // A column missing from the table, such as IDNo, makes the row indexer throw
                    // and ends the whole import through the catch.
                    if (!string.IsNullOrEmpty(dr["IDNo"].ToString().Trim()))
                    {
                        DetailContact dc = new DetailContact();
                        dc._EntyID = dr["IDNo"].ToString().Trim();
                        dc._Name = dr["CstmName"].ToString().Trim();
                        dc._Gender = GetSex(dr["Sex"].ToString().Trim());
                        dc._Birthday = GetBirthday(dr["BirthY"].ToString().Trim(), dr["BirthM"].ToString().Trim(), dr["BirthD"].ToString().Trim());
                        dc._CellPhone = clsVC.GetPhone(dr["DLCellPhone"].ToString().Trim());
                        dc._Mail = dr["DLEMail"].ToString().Trim();
                        dc._HomeAddr = dr["MainAddress"].ToString().Trim();
                        AddContact(dc);
                    }

                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return new List<DetailContact>();

            }
            // ContactsList is returned rather than the local list, so a second call on the same
            // exporter returns the earlier rows followed by the new ones.
            return ContactsList;
        }

        /// <summary>
        /// Matches are exact: "男" gives 1, "女" gives 2, and blank or any other text gives 0.
        /// </summary>
        private int GetSex(string sex)
        {
            if (!string.IsNullOrEmpty(sex))
            {
                if (sex == "男")
                {
                    return 1;
                }
                else if (sex == "女")
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
        private string GetBirthday(string yy, string mm, string dd)
        {
            if (string.IsNullOrEmpty(yy) || string.IsNullOrEmpty(mm) || string.IsNullOrEmpty(dd))
            {
                return "";
            }
            else
            {
                // The year is shifted by 1911 and month and day are copied unpadded: "80", "5",
                // "3" gives "1991-5-3". A non-numeric year makes int.Parse throw, and the caller's
                // catch turns that into an empty result.
                int y = int.Parse(yy);
                y += 1911;
                return (y.ToString() + "-" + mm + "-" + dd);
            }
        }
    }
}
