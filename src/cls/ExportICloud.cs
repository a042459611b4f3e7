/*
 * Parses a vCard text file line by line into contacts. Lines between BEGIN:VCARD and END:VCARD go
 * to an ICloudObj. It sets plain fields at once, keys phones, mails and dates by their upper-cased
 * parameter text, and queues grouped "itemN." lines. At END:VCARD, UpdateItemValue resolves those
 * groups and the card is copied into a DetailContact, whose phone, mail and date slots are then
 * filled before AddContact stores it. The home and work phone getters remove what they return, so
 * those numbers stay out of the cell slots.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.PeopleService.v1;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using File = System.IO.File;
using PeopleServiceService = Google.Apis.PeopleService.v1.PeopleServiceService;
namespace ContactsImport.cls
{
    /// <summary>
    /// 匯出 iClouds 聯絡人簿
    /// </summary>
    public class ExportICloud: ExportBase
    {

        string m_filename = "";
        /// <summary>
        /// Only the file name is stored here; the file is opened each time GetContacts is read.
        /// </summary>
        public ExportICloud(string userid,string filename)
        {
            _UserID = Encryption.MD5Encrypt(userid);
            _ExportType = DetailContact.ContactSourceType.iCloud;
            m_filename = filename;
        }
        /// <summary>
        /// Fills the first blank of the two cell slots with the number minus its dashes, so
        /// "02-1234" becomes "021234". When both slots are set, the number is dropped. The same
        /// object it was given is returned.
        /// </summary>
        public DetailContact SetDcCellPhone(DetailContact detail, string phone)
        {
            if (string.IsNullOrWhiteSpace(detail._CellPhone))
                detail._CellPhone = phone.Replace("-", "");
            else if (string.IsNullOrWhiteSpace(detail._CellPhone2))
                detail._CellPhone2 = phone.Replace("-", "");
            return detail;
        }
        /// <summary>
        /// Fills the first blank of the two mail slots, text unchanged; when both are set the
        /// address is dropped.
        /// </summary>
        public DetailContact SetDCMail(DetailContact detail, string mail)
        {
            if (string.IsNullOrWhiteSpace(detail._Mail))
                detail._Mail = mail;
            else if (string.IsNullOrWhiteSpace(detail._Mail2))
                detail._Mail2 = mail;
            return detail;
        }
        /// <summary>
        /// True only when every argument is non-blank, which the loops below use to stop once both
        /// slots are full.
        /// </summary>
        private bool IsHaveValue(string _v1, string _v2)
        {
            return !string.IsNullOrWhiteSpace(_v1) && !string.IsNullOrWhiteSpace(_v2);
        }
        private bool IsHaveValue(string _v1, string _v2, string _v3)
        {
            return !string.IsNullOrWhiteSpace(_v1) && !string.IsNullOrWhiteSpace(_v2) && !string.IsNullOrWhiteSpace(_v3);
        }
        /// <summary>
        /// An unparsable text leaves DateTime.MinValue, the value the import-date slots use for
        /// empty, so a slot given a bad date still looks free to the next date.
        /// </summary>
        private DateTime GetDT(string dt)
        {
            DateTime dts;
            DateTime.TryParse(dt, out dts);
            return dts;
        }
        /// <summary>
        /// The anniversary label becomes "週年紀念日" and any key containing TYPE=OTHER becomes "其它".
        /// Other keys pass through as the description unchanged, for example "TYPE=PREF".
        /// </summary>
        private string ImportDesc(string desc)
        {
            if (desc == "_$!<Anniversary>!$_")
                return "週年紀念日";
            else if (desc.Contains("TYPE=OTHER"))
                return "其它";
            else
                return desc;
        }
        /// <summary>
        /// Each read of this property parses the whole file again and appends to ContactsList, so
        /// two reads yield every card twice.
        /// </summary>
        public List<DetailContact> GetContacts
        {
            get
            {
                try
                {
                    DetailContact detail = null;
                    ICloudObj io = null;
                    using(StreamReader sr = new StreamReader(m_filename, System.Text.Encoding.UTF8))
                    {
                        while (sr.Peek()>=0)
                        {
                            // A line that throws is skipped and parsing continues. Examples are an
                            // END:VCARD with no open card, which leaves io null, or a duplicate
                            // X-ABDATE key.
                            try
                            {
                                string strLine = sr.ReadLine();
                                                               
                                // The whole line must equal the tag, ignoring case only; a line
                                // with trailing spaces is parsed as an ordinary field.
                                if (strLine.ToUpper() == "BEGIN:VCARD")
                                    io = new ICloudObj();
                                else if (strLine.ToUpper() == "END:VCARD")
                                {
                                    // This must run before the fields are copied, because
                                    // addresses, website and labelled dates are set only by it.
                                    io.UpdateItemValue();
                                    // Initializers run in textual order, so HomePhone, HomeFax,
                                    // WorkPhone and WorkFax each take and remove their match from
                                    // PhoneNumber before the cell loop sees what is left.
                                    detail = new DetailContact
                                    {
                                        _Name = io.Name,
                                        _NickName = io.NickName,
                                        _Titles = io.Title,
                                        _Birthday = io.BirthDay,
                                        _HomeAddr = io.HomeAddr,
                                        _HomePhone = io.HomePhone,
                                        _HomeFax = io.HomeFax,
                                        _CompanyName = io.OfficeName,
                                        _Department = io.OfficeDep,
                                        _CompanyPhone = io.WorkPhone,
                                        _CompanyFax = io.WorkFax,
                                        _CompanyAddr = io.WorkAddr,
                                        _Remark = io.note,
                                        _WebSite = io.website
                                    };
                                    // The first two remaining numbers, in dictionary enumeration
                                    // order, fill the cell slots with their dashes kept, unlike
                                    // SetDcCellPhone.
                                    foreach (var v in io.PhoneNumber)
                                    {
                                        if (IsHaveValue(detail._CellPhone, detail._CellPhone2))
                                            break;
                                        if (string.IsNullOrWhiteSpace(detail._CellPhone))
                                            detail._CellPhone = v.Value;
                                        else if (string.IsNullOrWhiteSpace(detail._CellPhone2))
                                            detail._CellPhone2 = v.Value;
                                    }
                                    // With no other phone left, the home number, or else the work
                                    // number, is copied into the cell slot, so the same number
                                    // then appears in two fields.
                                    if (string.IsNullOrWhiteSpace(detail._CellPhone))
                                    {
                                        if (!string.IsNullOrWhiteSpace(detail._HomePhone))
                                            detail._CellPhone = detail._HomePhone;
                                        else if (!string.IsNullOrWhiteSpace(detail._CompanyPhone))
                                            detail._CellPhone = detail._CompanyPhone;
                                    }
                                    foreach (var v in io.MailAddr)
                                    {
                                        if (IsHaveValue(detail._Mail, detail._Mail2))
                                            break;
                                        if (string.IsNullOrWhiteSpace(detail._Mail))
                                            detail._Mail = v.Value;
                                        else if (string.IsNullOrWhiteSpace(detail._Mail2))
                                            detail._Mail2 = v.Value;
                                    }

                                    // Each date fills the first slot still at DateTime.MinValue,
                                    // and its key becomes that slot's description. With two empty
                                    // slots and three dates, the first two fill slots 0 and 1 and
                                    // the third is dropped.
                                    foreach (var idt in io.ImportDay)
                                    {
                                        for (int i = 0; i < detail.GetImportDateList.Count; i++)
                                        {
                                            if (detail.GetImportDateList[i] == DateTime.MinValue)
                                            {
                                                detail.GetImportDateList[i] = GetDT(idt.Value);
                                                detail.GetImportDescList[i] = ImportDesc(idt.Key);
                                                break;
                                            }
                                        }
                                    }

                                    AddContact(detail);
                                }
                                else
                                    io.ParserText(strLine);
                            }
                            catch
                            {
                            }
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                }
                // If the file cannot be opened, the outer catch keeps the reason in ErrorMessage and
                // returns whatever ContactsList already held, which is empty on the first call.
                return ContactsList;
            }
        }
        /// <summary>
        /// Holds one card while its lines arrive. The four phone getters are destructive reads of
        /// PhoneNumber, so a second read returns the next match or "".
        /// </summary>
        public class ICloudObj
        {
            public string Name { get; set; }
            public string NickName { get; set; }
            public string BirthDay { get; set; }
            public string HomeAddr { get; set; }
            public string HomePhone { get {
                    // Matches the first key containing HOME and TYPE=VOICE, such as
                    // "TYPE=HOME;TYPE=VOICE;TYPE=PREF". With no match, FirstOrDefault yields a
                    // pair with a null Key, which the blank check turns into "".
                    var result = PhoneNumber.Where(x => x.Key.Contains("HOME") && x.Key.Contains("TYPE=VOICE")).FirstOrDefault();
                    if(!string.IsNullOrWhiteSpace(result.Key))
                    {
                        PhoneNumber.Remove(result.Key);
                        return result.Value;
                    }
                    return "";
                } }
            /// <summary>
            /// Requiring TYPE=FAX keeps a home fax apart from HomePhone, which requires TYPE=VOICE.
            /// </summary>
            public string HomeFax
            {
                get
                {
                    var result = PhoneNumber.Where(x => x.Key.Contains("HOME") && x.Key.Contains("TYPE=FAX")).FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(result.Key))
                    {
                        PhoneNumber.Remove(result.Key);
                        return result.Value;
                    }
                    return "";
                }
            }
            public string OfficeName { get; set; }
            public string OfficeDep { get; set; }
            public string Title { get; set; }
            public string WorkAddr { get; set; }

            /// <summary>
            /// Same destructive read as HomePhone, on keys containing WORK and TYPE=VOICE.
            /// </summary>
            public string WorkPhone
            {
                get
                {
                    var result = PhoneNumber.Where(x => x.Key.Contains("WORK") && x.Key.Contains("TYPE=VOICE")).FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(result.Key))
                    {
                        PhoneNumber.Remove(result.Key);
                        return result.Value;
                    }
                    return "";
                }
            }
            public string WorkFax
            {
                get
                {
                    var result = PhoneNumber.Where(x => x.Key.Contains("WORK") && x.Key.Contains("TYPE=FAX")).FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(result.Key))
                    {
                        PhoneNumber.Remove(result.Key);
                        return result.Value;
                    }
                    return "";
                }
            }
            public string website { get; set; }
            public string note { get; set; }
            #region 解析文字
            public void ParserText(string strText)
            {
                // This first pass matches only the text before the first ':' exactly, so only
                // lines without parameters reach these cases. Each value is item[1], which ends at
                // any further ':'; "N:A;B;;;" gives Name "AB".
                var item = strText.Split(':');
                if(item.Length>1)
                {
                    switch (item[0].ToUpper())
                    {
                        case "N":
                            Name = item[1].Replace(";", "");
                            return;
                        case "NICKNAME":
                            NickName = item[1];
                            return;
                        case "NOTE":
                            // NOTE keeps all the text after the first ':', so colons inside the
                            // note survive.
                            note = strText.Substring(item[0].Length + 1);
                            return;
                        case "TITLE":
                            Title = item[1];
                            return;
                        case "ORG":
                            // "Company;Dept" gives OfficeName "Company" and OfficeDep "Dept"; a
                            // single part leaves OfficeDep unchanged.
                            var ir = item[1].Split(';');
                            OfficeName = ir[0];
                            if (ir.Length > 1)
                                OfficeDep = ir[1];
                            return;
                    }
                }

                // The name ends at the first ';' or, for a line without parameters, at the ':'.
                item = strText.Split(';', ':');
                if (item.Length > 0)
                {
                    switch (item[0].ToUpper())
                    {
                        case "TEL":
                            // The whole line is upper-cased, so "TEL;type=CELL:0912" gives key
                            // "TYPE=CELL" and value "0912". A repeated key is ignored, so two
                            // phones with identical parameters keep only the first.
                            string[] p = strText.ToUpper().Replace("TEL;", "").Split(':');
                            if (p.Length > 1 && !(PhoneNumber.Keys.Contains(p[0].ToUpper())))
                                PhoneNumber.Add(p[0].ToUpper(), p[1]);
                            return;
                        case "EMAIL":
                            // The line is not upper-cased before the prefix is removed, so
                            // "EMAIL;" is stripped only when written in capitals. The key is
                            // upper-cased afterwards and the value keeps its case, and a repeated
                            // key keeps the first address.
                            string[] e= strText.Replace("EMAIL;", "").Split(':');
                            if (e.Length > 1 && !(MailAddr.Keys.Contains(e[0].ToUpper())))
                                MailAddr.Add(e[0].ToUpper(), e[1]);
                            return;

                        case "BDAY":
                            // The birthday is kept as text, taken between the first and second ':'
                            // with no date parsing.
                            string[] b = strText.Split(':');
                            if (b.Length > 1)
                                BirthDay = b[1];
                            return;
                        case "X-ABDATE":
                            // Dictionary.Add throws on a key already present, which the caller's
                            // per-line catch absorbs, so a second date with the same parameters is
                            // lost.
                            string[] d = strText.ToUpper().Replace("X-ABDATE;", "").Split(':');
                            if (d.Length > 1)
                                ImportDay.Add(d[0],d[1]);
                            return;
                    }
                }

                // Grouped lines that no earlier case took are queued under their prefix. For
                // example, "item1.X-ABLabel:L" is stored with key "item1" and value "X-ABLabel:L".
                if (strText.ToLower().IndexOf("item") == 0)
                {
                    string[] i = strText.Split('.');
                    if (i.Length > 0 && i[0].ToLower().Contains("item"))
                    {
                        item_value.Add(new keyobj { _key = i[0], _value = strText.Replace(i[0]+".","")  } );
                    }

                }

            }
            #endregion
            #region 解析 以相同 item 為主
            /// <summary>
            /// For each group, the label line sets Title and the last value line sets the format
            /// and value, so a later value line in the same group replaces an earlier one.
            /// </summary>
            public void UpdateItemValue()
            {
                if (item_value.Count() == 0)
                    return;
                List<string> items = item_value.Select(x => x._key).Distinct().ToList();
                foreach (var itemkey in items)
                {
                    List<keyobj> valueArray = item_value.Where(x => x._key == itemkey).ToList();
                    string Title = "";
                    string itemValue = "";
                    string itemformat = "";
                    foreach (var v in valueArray)
                    {
                        var valuetmp = v._value.Split(':');
                        if (valuetmp.Length > 1)
                        {
                            // X-ABLABEL (written X-ABLabel) is tested first so that a label line
                            // is never taken as the value. The value is the text after the last
                            // ':', but a URL keeps all after the first, its own scheme included.
                            if (v._value.ToUpper().Contains("X-ABLABEL"))
                                Title = valuetmp[valuetmp.Length - 1];
                            else if (v._value.Contains("URL"))
                            {
                                itemformat = "URL";
                                itemValue = v._value.Substring(v._value.IndexOf(':') + 1);
                            }
                            else if (v._value.Contains("X-ABDATE"))
                            {
                                itemformat = "DATE";
                                itemValue = valuetmp[valuetmp.Length - 1];
                            }
                            else if (v._value.Contains("ADR;"))
                            {
                                itemformat = "ADR";
                                // Address parts are joined with their ';' separators removed and
                                // no spaces added: "ADR;type=HOME:;;1 St;City;;;" gives "1
                                // StCity". Title becomes "ADR;type=HOME", unless a later label
                                // line in the group replaces it.
                                itemValue = valuetmp[valuetmp.Length - 1].Replace(";", "");
                                Title = valuetmp[0];
                                
                            }
                        }
                    }

                    switch (itemformat)
                    {
                        case "URL":
                            website = itemValue;
                            break;
                        case "DATE":
                            // A repeated label is keyed as label plus date. Two dates labelled L,
                            // "2001-05-03" then "2005-01-01", give keys "L" and "L2005-01-01".
                            // ImportDesc passes the second key through unchanged, and a third
                            // identical pair is dropped.
                            if (!ImportDay.Keys.Contains(Title))
                                ImportDay.Add(Title, itemValue);
                            else if (!ImportDay.Keys.Contains(Title + itemValue))
                                ImportDay.Add(Title + itemValue, itemValue);
                            break;
                        case "ADR":
                            // An address whose Title holds neither HOME nor WORK is dropped.
                            if (Title.ToUpper().Contains("HOME"))
                                HomeAddr = itemValue;
                            else if(Title.ToUpper().Contains("WORK"))
                                WorkAddr = itemValue;
                            break;
                    }
                }
            }
            public class keyobj
            {
                public string _key { get; set; }
                public string _value { get; set; }
            }
            List<keyobj> item_value = new List<keyobj>();
            #endregion
            /// <summary>
            /// Keys are parameter text or labels, which is what the getters and ImportDesc test
            /// with Contains and equality.
            /// </summary>
            public Dictionary<string, string> PhoneNumber = new Dictionary<string, string>();
            public Dictionary<string, string> MailAddr = new Dictionary<string, string>();
            public Dictionary<string, string> ImportDay = new Dictionary<string, string>();
        }
    }
}
