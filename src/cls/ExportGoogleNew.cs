/*
 * Converts contacts and groups parsed from a Google contacts JSON feed, as GoogleContacts and
 * GoogleGroup objects, into DetailContact records for the base export. InitGroup should run first
 * to fill groupNames, the map from group ID to display label, because InitContact looks up each
 * membership href there and skips memberships it cannot find. The group label dictionary starts
 * with two entries and grows inside InitContact as contacts use new labels. Phones and addresses
 * are filled in two passes, first by their rel and then in feed order. Any exception silently
 * drops that one person.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ContactsImport.cls
{
    public class ExportGoogleNew : ExportBase
    {
        /// <summary>
        /// Labels offered for grouping, each mapped to true. The constructor seeds it and
        /// InitContact extends it; InitGroup does not touch it.
        /// </summary>
        public Dictionary<string, bool> group;
        public List<DetailContact> GetContact
        {
            get
            {
                return this.ContactsList;
            }
        }

        public string ErrorMSG = "";

        /// <summary>
        /// Maps group ID to display label. Keys are compared with ValueGroup.HRef exactly as
        /// stored.
        /// </summary>
        private Dictionary<string, string> groupNames = new Dictionary<string, string>();

        public ExportGoogleNew(string userid)
        {
            this._UserID = Encryption.MD5Encrypt(userid);
            this._ExportType = DetailContact.ContactSourceType.Google;
            this.group = new Dictionary<string, bool>();
            this.group.Add("無群組", true);
            this.group.Add("My Contacts", true);
        }

        /// <summary>
        /// Skips groups with a blank or already mapped ID. The "System Group:" prefix is removed
        /// and the match ignores case, so the title "System Group: My Contacts" is matched as "my
        /// contacts". Other titles keep their trimmed text in its original case.
        /// </summary>
        public void InitGroup(List<GoogleGroup> ls)
        {
            foreach (var entry in ls)
            {
                if (!string.IsNullOrWhiteSpace(entry.ID) && !this.groupNames.Keys.Contains(entry.ID))
                {
                    string value = entry.Title.Replace("System Group:", "").Trim();  //將預設系統類別轉成顯示類別
                    switch (value.ToLower())
                    {
                        case "contacts":
                            value = "連絡人";
                            break;
                        case "my contacts":
                            value = "連絡人";
                            break;
                        case "family":
                            value = "家人";
                            break;
                        case "coworkers":
                            value = "同事";
                            break;
                        case "starred in android":
                            value = "我的最愛";
                            break;
                    }

                    this.groupNames.Add(entry.ID, value);
                }
            }
        }

        public void InitContact(GoogleContacts entry)       //查看參數 轉換成 友訊通記錄系統記錄的格式
        {
            var eMan = new DetailContact();
            try
            {
                eMan._EntyID = entry.ID;
                eMan._Name = entry.Name != null ? ConvertString(entry.Name) : "";
                eMan._NickName = entry.Nickname != null ? entry.Nickname : "";

                // 生日
                if (!string.IsNullOrEmpty(entry.Birthday))
                {
                    // A birthday that DateTime.Parse cannot read leaves _Birthday empty instead of
                    // throwing.
                    eMan._Birthday = ConvertDate(entry.Birthday).HasValue ? ConvertDate(entry.Birthday).Value.ToString("yyyy-MM-dd") : "";
                }

                // 備註內的重要日子、生日、記念日
                if (entry.Events != null)
                {
                    // Each event fills the first date slot still at DateTime.MinValue, and events
                    // past the last slot are dropped. StartTime parses the date with
                    // DateTime.Parse, so an unreadable date throws and the catch drops the whole
                    // person.
                    foreach (ValueEvent val in entry.Events)
                    {
                        for (int i = 0; i < eMan.GetImportDateList.Count; i++)
                        {
                            if (eMan.GetImportDateList[i] == DateTime.MinValue)
                            {
                                eMan.GetImportDateList[i] = val.StartTime;
                                eMan.GetImportDescList[i] = val.Relation;
                                break;
                            }
                        }
                    }
                }


                // 公司名、Title
                if (entry.IsGetOGR)
                {
                    // Both values come from the first organization only and are "" when absent.
                    eMan._CompanyName = entry.Company;
                    eMan._Titles = entry.CompanyTitle;
                }

                // 電子郵件作業
                if (entry.Emails != null)
                {
                    // The first address fills _Mail, and also becomes the name when the trimmed
                    // name is empty. The second address fills _Mail2, and the loop stops once both
                    // are set.
                    foreach (ValueMail val in entry.Emails)
                    {
                        if (string.IsNullOrWhiteSpace(eMan._Mail))
                        {
                            eMan._Mail = ConvertString(val.Address);

                            eMan._Name = eMan._Name == "" ? eMan._Mail : eMan._Name;
                        }
                        else if (string.IsNullOrWhiteSpace(eMan._Mail2))
                        {
                            eMan._Mail2 = ConvertString(val.Address);
                        }
                        else if (!string.IsNullOrWhiteSpace(eMan._Mail) && !string.IsNullOrWhiteSpace(eMan._Mail2))
                        {
                            break;
                        }
                    }
                }
                // 電話作業
                if (entry.Phonenumbers != null)
                {
                    foreach (ValuePhone val in entry.Phonenumbers)
                    {
                        // 依rel分類
                        if (!string.IsNullOrEmpty(val.Rel))
                        {
                            // Uses the text after the first '#' of rel, so a rel ending
                            // "#work_fax" gives "work_fax". Rels without '#' and unknown fragments
                            // set nothing in this pass.
                            string[] k = val.Rel.Split('#');
                            if (k.Length > 1)
                            {
                                switch (k[1]) //http://schemas.google.com/g/2005#home
                                {
                                    case "mobile":
                                        // The first two mobile numbers fill the two cell slots,
                                        // and further ones are ignored here.
                                        if (string.IsNullOrWhiteSpace(eMan._CellPhone))
                                        {
                                            eMan._CellPhone = ConvertPhoneString(val.Value);  //把+886 轉成09
                                        }
                                        else if (string.IsNullOrWhiteSpace(eMan._CellPhone2))
                                        {
                                            eMan._CellPhone2 = ConvertPhoneString(val.Value);
                                        }
                                        break;
                                    case "work":
                                        eMan._CompanyPhone = ConvertString(val.Value);
                                        break;
                                    case "work_fax":
                                        // work_fax and home_fax both write _HomeFax, so the later
                                        // fax in the list wins.
                                        eMan._HomeFax = ConvertString(val.Value);
                                        break;
                                    case "home":
                                        eMan._HomePhone = ConvertString(val.Value);
                                        break;
                                    case "home_fax":
                                        eMan._HomeFax = ConvertString(val.Value);
                                        break;
                                }
                            }
                        }
                    }

                    // 沒分類的手機與電話依atom原始排序帶入
                    foreach (ValuePhone val in entry.Phonenumbers)
                    {
                        if (IsHaveValue(eMan._CellPhone, eMan._CellPhone2)) break;

                        if (string.IsNullOrWhiteSpace(eMan._CellPhone))
                        {
                            eMan._CellPhone = ConvertPhoneString(val.Value);  //把+886 轉成09
                        }
                        else if (string.IsNullOrWhiteSpace(eMan._CellPhone2))
                        {
                            string _TempStr = ConvertPhoneString(val.Value);
                            if (_TempStr != eMan._CellPhone) eMan._CellPhone2 = _TempStr;
                        }
                    }
                }
                // 地址作業
                if (entry.PostalAddresses != null)
                {
                    // A rel containing "home" fills the home address and one containing "work"
                    // fills the company address, each only while it is still empty. "home" is
                    // checked first.
                    foreach (ValueAddress val in entry.PostalAddresses)
                    {
                        // 依rel分類
                        if (!string.IsNullOrWhiteSpace(val.Rel))
                        {
                            if (val.Rel.Contains("home") && string.IsNullOrWhiteSpace(eMan._HomeAddr))
                            {
                                eMan._HomeAddr = val.FormattedAddress;
                            }
                            else if (val.Rel.Contains("work") && string.IsNullOrWhiteSpace(eMan._CompanyAddr))
                            {
                                eMan._CompanyAddr = val.FormattedAddress;
                            }
                        }
                    }
                    // Addresses in feed order then fill whichever of home and company is still
                    // empty, home first. A single home address therefore lands in both fields: the
                    // first pass sets home, and this pass copies it into company.
                    foreach (ValueAddress val in entry.PostalAddresses)
                    {
                        if (IsHaveValue(eMan._HomeAddr, eMan._CompanyAddr)) break;


                        if (string.IsNullOrWhiteSpace(eMan._HomeAddr))
                        {
                            eMan._HomeAddr = val.FormattedAddress;
                        }
                        else if (string.IsNullOrWhiteSpace(eMan._CompanyAddr))
                        {
                            eMan._CompanyAddr = val.FormattedAddress;
                        }

                    }
                }


                // 網頁
                if (entry.Websites != null && entry.Websites.Count > 0)
                {
                    // Only the first website is kept.
                    eMan._WebSite = entry.Websites[0].Href;
                }
                #region 分類

                // 先放入原始分類 
                if (entry.GroupMembership != null)
                {
                    // Unknown hrefs and the label InitGroup gives the contacts and my contacts
                    // groups add nothing here. Other labels are appended to _Group as quoted paths
                    // separated by ';', e.g. "'/My Contacts/Work';'/My Contacts/Golf'", and each
                    // new label is added to group.
                    foreach (ValueGroup val in entry.GroupMembership)
                    {
                        string _Tmp = this.groupNames.Where(y => y.Key == val.HRef).Select(y => y.Value).FirstOrDefault();
                        if (_Tmp != null && _Tmp != "連絡人")   //放入不是 預設三群組 
                        {
                            if (eMan._Group == "")
                            {
                                eMan._Group = $"'/My Contacts/{_Tmp}'";
                            }
                            else
                            {
                                eMan._Group += $";'/My Contacts/{_Tmp}'";
                            }

                            if (!this.group.Keys.Contains(_Tmp))
                            {
                                this.group.Add(_Tmp, true);
                            }
                        }

                        // When the only membership is the system My Contacts group, which InitGroup
                        // maps to "連絡人", the record gets the bare root path.
                        if (_Tmp == "連絡人" && entry.GroupMembership.Count == 1)
                        {
                            eMan._Group = "'/My Contacts'";
                        }
                    }
                }
                #endregion



                // 備註
                eMan._Remark = entry.Note;

                AddContact(eMan);
            }
            catch
            {
            }
        }

        /// <summary>
        /// True only when both strings are non-blank; the second-pass loops use it to stop early.
        /// </summary>
        private bool IsHaveValue(string v1, string v2)
        {
            return !string.IsNullOrWhiteSpace(v1) && !string.IsNullOrWhiteSpace(v2);
        }

        /// <summary>
        /// Null or empty gives ""; other values are trimmed.
        /// </summary>
        private string ConvertString(string _Value)     //若參數沒有值，則回傳空白
        {
            if (!string.IsNullOrEmpty(_Value)) return _Value.Trim();

            return "";
        }
        /// <summary>
        /// Trims, then replaces "+886" with "0" anywhere in the number, so " +886912345678" becomes
        /// "0912345678".
        /// </summary>
        private string ConvertPhoneString(string _Value)
        {
            var value = ConvertString(_Value);
            return value.Replace("+886", "0");
        }
        /// <summary>
        /// Parses with DateTime.Parse under the current culture. Null or empty input, or text it
        /// cannot parse, gives null, and a parse failure is also written to the console.
        /// </summary>
        public DateTime? ConvertDate(string _StrDate)     //Fri, 06 Sep 2013 21:35:31 GMT
        {
            if (!string.IsNullOrEmpty(_StrDate))
            {
                try
                {
                    return DateTime.Parse(_StrDate);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

            }

            return null;
        }
    }

}
