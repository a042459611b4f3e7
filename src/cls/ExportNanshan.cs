/*
 * Reads contacts from a fixed-width text file. ReadFile keeps lines of certain byte lengths, and
 * SplitFields cuts each line into named fields at the byte widths listed in GetFilterRules.
 * GetContacts then maps those fields into DetailContact values. A contact whose name, mail and
 * first phone already appear in ContactsList is not added again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ContactsImport.cls
{
    public class ExportNanshan : ExportBase
    {
        /// <summary>
        /// One fixed-width field. name is its key in the record dictionary, size is its width in
        /// bytes, and enable decides whether it is stored; a disabled field is still skipped over.
        /// </summary>
        private class FilterRule
        {
            public string name { get; set; }
            public int size { get; set; }
            public Boolean enable { get; set; }
            public FilterRule(string _name, int _size, Boolean _enable)
            {
                name = _name;
                size = _size;
                enable = _enable;
            }
        }

        string m_filepath = "";
        public ExportNanshan(string userid, string filepath)
        {
            _UserID = Encryption.MD5Encrypt(userid);
            m_filepath = filepath;
            _ExportType = DetailContact.ContactSourceType.NanShan;
        }

        /// <summary>
        /// The whole file is read and parsed again on each access.
        /// </summary>
        public List<DetailContact> GetContacts
        {
            get
            {
                List<Dictionary<string, string>> li = ReadFile;
                foreach (var it in li)
                {
                    DetailContact dc = new DetailContact();
                    dc._EntyID = it["身份証"];
                    dc._Name = it["被保人姓名"];
                    dc._Birthday = clsVC.GetDateByString(it["被保人生日"]);
                    dc._Gender = clsVC.GetGenderType(it["被保人性別"]);
                    // Split always returns at least one element, so an empty Phone field sets
                    // _CellPhone to "". Numbers past the second are dropped, and
                    // "0912345678,0987654321" fills both phones.
                    string[] phone = it["Phone"].Split(',');
                    int count = phone.Count();
                    if(count > 0)
                    {
                        dc._CellPhone = phone[0];
                    }
                    if(count > 1)
                    {
                        dc._CellPhone2 = phone[1];
                    }
                    // Mail addresses are lowercased, which also makes the duplicate check below
                    // ignore letter case on mail.
                    dc._Mail = it["MailAddr"].ToLower();
                    dc._Mail2 = it["MailAddr2"].ToLower();
                    dc._HomeAddr = it["HomeAddr"];

                    List<string> ima_cont = new List<string>();
                    if (!string.IsNullOrEmpty(it["要保人姓名"]))
                    {
                        ima_cont.Add(string.Format("AP:{0}", it["要保人姓名"]));
                    }

                    if (!string.IsNullOrEmpty(it["綜合電話"]))
                    {
                        ima_cont.Add(string.Format("TEL:{0}", it["綜合電話"]));
                    }

                    // The remark joins the non-empty parts, for example "AP:x,TEL:y", and is empty
                    // when both fields are blank.
                    dc._Remark = string.Join(",",ima_cont);
                    // This compares against every contact added so far, so repeated lines with the
                    // same name, mail and first phone add only one contact.
                    if (ContactsList.Where(x => x._Name == dc._Name && x._Mail == dc._Mail && x._CellPhone == dc._CellPhone).Count() == 0)
                    {
                        AddContact(dc);
                    }



                }
                return ContactsList;
            }
        }

        /// <summary>
        /// Lengths are counted in bytes of Encoding.Default, the system ANSI code page, because the
        /// widths in GetFilterRules are byte counts. Lines of any other byte length are dropped
        /// without notice.
        /// </summary>
        private List<Dictionary<string, string>> ReadFile
        {
            get
            {
                List<List<byte>> li = new List<List<byte>>();
                using (StreamReader sr = new StreamReader(m_filepath, Encoding.Default))
                {
                    String line;
                    while (sr.Peek() >= 0)
                    {
                        // ReadLine drops the line ending, so the byte count covers only the line's
                        // content.
                        line = sr.ReadLine();
                        List<byte> _b = Encoding.Default.GetBytes(line).ToList();
                        // The widths in GetFilterRules add up to 1195 bytes, so on the 1196- and
                        // 1205-byte lines the trailing bytes are never read.
                        if (_b.Count == 1195 || _b.Count == 1196 || _b.Count == 1205)
                        {
                            li.Add(_b);
                        }
                    }
                    return SplitFields(li);
                }

            }
        }

        private List<Dictionary<string, string>> SplitFields(List<List<byte>> strByteList)
        {
            List<FilterRule> li = GetFilterRules;
            List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();
            foreach(var it in strByteList)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                int skip = 0;//略過
                foreach(var liItem in li)
                {
                    // skip advances by each field's width whether it is enabled or not, so each
                    // field starts where the previous one ended. The first field takes bytes 0 to
                    // 37, the second 38 to 67, and the date after them 68 to 75.
                    int take = liItem.size;
                    if (liItem.enable)
                    {
                        // Each field is decoded and trimmed of its padding spaces.
                        string context = Encoding.Default.GetString(it.Skip(skip).Take(take).ToArray()).Trim();
                        // Names must stay unique, because Dictionary.Add throws on a repeated key.
                        dic.Add(liItem.name, context);
                    }
                    skip += liItem.size;
                }
                records.Add(dic);
            }
            return records;
        }

        private List<FilterRule> GetFilterRules
        {
            get
            {
                // A new list is built on each access. Order matters, because SplitFields consumes
                // the widths in sequence.
                return new List<FilterRule>()
                {
                    new FilterRule("2",38,true),
                    new FilterRule("3",30,true),
                    new FilterRule("被保人生日",8,true),
                    new FilterRule("被保人性別",1,true),
                    new FilterRule("被保人姓名" ,47,true),//7
                    new FilterRule("要保人姓名",47,true),//8
                    new FilterRule("HomeAddr",105,true),//9
                    new FilterRule("zip",5,true),//10
                    new FilterRule("綜合電話",100,true),//11
                    new FilterRule("7",14,true),//12
                    new FilterRule("8",3,true),//13
                    new FilterRule("9",20,true),//14
                    new FilterRule("10",20,true),//15
                    new FilterRule("11",20,true),//16
                    new FilterRule("身份証",10,true),//17
                    new FilterRule("保單資料",40,true),//18
                    new FilterRule("13",53,true),//19
                    new FilterRule("14",48,true),//20
                    new FilterRule("日期0",8,true),//21
                    new FilterRule("YesNo",3,true),//22
                    new FilterRule("16",105,true),//23
                    new FilterRule("17",15,true),//24
                    new FilterRule("18",21,true),//25
                    new FilterRule("19",93,true),//26
                    new FilterRule("20",9,true),//27
                    new FilterRule("21",9,true),//28
                    new FilterRule("22",16,true),//29
                    new FilterRule("Phone",50,true),//30
                    new FilterRule("日期1",8,true),//31
                    new FilterRule("Desc",40,true),//32
                    new FilterRule("日期2",8,true),//33
                    new FilterRule("MailAddr",50,true),//34
                    new FilterRule("MailAddr2",50,true),//35
                    new FilterRule("status",1,true),//36
                    new FilterRule("姓名1",100,true),//37
                };
            }
            
        }

    }
}
