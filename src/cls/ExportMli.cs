/*
 * Reads contacts from a database file through OLE DB. Client rows come from pc_clnt; from pc_addr
 * come email rows (addr_ind E), which carry mail and tel_1, and address rows (addr_ind 0), which
 * carry the home address. GetMliContacts loads both tables and matches address rows to each client
 * by client_id. It skips clients already seen and passes each new DetailContact to AddContact. The
 * local temp list exists only for that duplicate check.
 */
using NPOI.HSSF.Record;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace ContactsImport.cls
{
    public class ExportMli:ExportBase
    {

        /// <summary>
        /// {0} is replaced with the database path passed to GetMliContacts.
        /// </summary>
        string _connectionStr = "Provider=Microsoft.Jet.OLEDB.4.0;Persist Security Info=False; Data Source={0}; Jet OLEDB:Database Password=YOUR_DB_PASSWORD";
        public ExportMli(string userid)
        {
            _UserID = Encryption.MD5Encrypt(userid);
            _ExportType = DetailContact.ContactSourceType.Mli;
        }

        /// <summary>
        /// 取得各方來源
        /// </summary>
        /// <returns></returns>
        public List<DetailContact> GetMliContacts(string _path)
        {
            List<DetailContact> temp = new List<DetailContact>();
            string sql_pc_clnt = "Select * from pc_clnt";
            string sql_pc_addr = @"SELECT * FROM pc_addr WHERE pc_addr.addr_ind='E' or pc_addr.addr_ind='0'";
            try
            {//pc_clnt, pc_addr
                // One adapter serves both queries: after the first Fill, its command text is
                // swapped and it fills the second table.
                OleDbDataAdapter myAdapter = new OleDbDataAdapter(sql_pc_clnt, string.Format(_connectionStr, _path));
                DataTable dt1 = new DataTable("clnt");
                DataTable dt2 = new DataTable("addr");
                myAdapter.Fill(dt1);
                myAdapter.SelectCommand.CommandText = sql_pc_addr;
                myAdapter.Fill(dt2);

                foreach (DataRow dr in dt1.Rows)
                {
                    // Only the first matching E row and the first matching 0 row are used per
                    // client. Both lookups scan all of dt2 for every client.
                    DataRow drEmail = (from x in dt2.Rows.Cast<DataRow>() where x["addr_ind"].ToString() == "E" && x["client_id"].ToString() == dr["client_id"].ToString()  select x).FirstOrDefault();
                    DataRow drAddr = (from x in dt2.Rows.Cast<DataRow>() where x["addr_ind"].ToString() == "0" && x["client_id"].ToString() == dr["client_id"].ToString() select x).FirstOrDefault();

                        // A client with an email row counts as a duplicate only if name,
                        // normalized phone and mail all match an earlier contact. Without an email
                        // row, a repeated name alone is enough. Two clients with the same name but
                        // different emails are both added.
                        if (drEmail != null)
                        {
                            if (temp.Where(x => x._Name == dr["name"].ToString().Trim() && x._CellPhone == clsVC.GetPhone(drEmail["tel_1"].ToString().Trim()) && x._Mail == drEmail["address"].ToString().Trim()).Count() > 0)
                            { continue; }
                        }
                        else
                        {
                            if (temp.Where(x => x._Name == dr["name"].ToString().Trim()).Count() > 0)
                            { continue; }
                        }
                        DetailContact dc = new DetailContact();
                        if (string.IsNullOrEmpty(dr["sex"].ToString().Trim()))
                        {
                            dc._Gender = 0;
                        }
                        else
                        {
                            // A non-numeric sex value leaves the gender unset.
                            int.TryParse(dr["sex"].ToString().Trim(), out int sex);
                            // A failed parse leaves sex at 0, so non-numeric text ends up as 0,
                            // the same as an empty field.
                            dc._Gender = sex;
                        }
                        dc._Name = dr["name"].ToString().Trim();
                        dc._Birthday = clsVC.GetDateByString(dr["birth_date"].ToString().Trim());
                        dc._EntyID = dr["client_id"].ToString().Trim();
                        if (drEmail != null)
                        {                           
                            string phone = clsVC.GetPhone(drEmail["tel_1"].ToString().Trim());
                            // The phone is kept only when clsVC.CheckTwOrCnSMSScheme accepts it,
                            // while the mail is stored either way.
                            if (clsVC.CheckTwOrCnSMSScheme(phone))
                            {
                                dc._CellPhone = phone;
                            }
                            dc._Mail = drEmail["address"].ToString().Trim();
                        }
                        if (drAddr != null)
	                    {
                            dc._HomeAddr = drAddr["address"].ToString().Trim();
	                    }

                        temp.Add(dc);
                        AddContact(dc);
                }

                return ContactsList;
            }
            catch (Exception ex)
            {
                // Any failure is reported through ErrorMessage together with an empty list.
                ErrorMessage = ex.Message;
                return new List<DetailContact>();
            }
        }

    }
}
