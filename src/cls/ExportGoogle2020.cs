/*
 * Converts Google People API contact groups and Person records into DetailContact records for the
 * base export. InitGroup must run first. It fills groupNames, a map from group resource name to
 * display label, and adds each label to the public group dictionary. InitContact later resolves
 * memberships through that map, so without InitGroup every membership becomes an empty label.
 * InitContact keeps the first one or two values of each field kind, places phones, addresses and
 * URLs by their type string, and hands the record to AddContact.
 */
using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ContactsImport.cls
{
    public class ExportGoogle2020 : ExportBase
    {
        /// <summary>
        /// Display labels each set to true. The constructor and InitGroup fill it; InitContact
        /// never touches it.
        /// </summary>
        public Dictionary<string, bool> group;
        /// <summary>
        /// Returns the base class's ContactsList object itself, not a copy.
        /// </summary>
        public List<DetailContact> GetContact()
        {

            return this.ContactsList;
        }

        /// <summary>
        /// Messages of exceptions caught in InitContact, each followed by a newline. Nothing here
        /// clears it.
        /// </summary>
        public string ErrorMSG = "";

        /// <summary>
        /// Maps group resource name to display label. The Contains check in InitGroup keeps Add
        /// from throwing on a repeated resource name.
        /// </summary>
        private Dictionary<string, string> groupNames = new Dictionary<string, string>();

        /// <summary>
        /// The user id is stored only after passing through Encryption.MD5Encrypt. Every record
        /// from this class is tagged with the Google source type.
        /// </summary>
        public ExportGoogle2020(string userid)
        {
            this._UserID = Encryption.MD5Encrypt(userid);
            this._ExportType = DetailContact.ContactSourceType.Google;
            // Every label InitGroup maps, after the entry for contacts in no group.
            this.group = new Dictionary<string, bool> { { "無群組", true } };
        }

        /// <summary>
        /// Skips groups with a blank formatted name and resource names already mapped. Known system
        /// names are replaced by fixed labels. Other groups keep their trimmed Name, so a group
        /// named " Golf " is stored as "Golf".
        /// </summary>
        public void InitGroup(List<ContactGroup> contactGroups)
        {
            foreach (var entry in contactGroups)
            {
                if (!string.IsNullOrWhiteSpace(entry.FormattedName) && !this.groupNames.Keys.Contains(entry.ResourceName))
                {
                    string value = entry.Name.Trim();  //將預設系統類別轉成顯示類別
                    // Compares the untrimmed Name with the system group names.
                    switch (entry.Name)
                    {
                        case "blocked":
                            value = "黑名單";
                            break;
                        case "friends":
                            value = "朋友";
                            break;
                        case "contacts":
                            value = "連絡人";
                            break;
                        case "myContacts":
                            value = "連絡人";
                            break;
                        case "family":
                            value = "家人";
                            break;
                        case "coworkers":
                            value = "同事";
                            break;
                        case "starred":
                            value = "我的最愛";
                            break;
                    }

                    this.groupNames.Add(entry.ResourceName, value);
                    // The indexer, unlike Add, accepts the same label from two groups, such as
                    // contacts and myContacts, which both map to one label.
                    this.group[value] = true;
                }
            }
        }
        /// <summary>
        /// Converts each person in list order. A person that fails is dropped and the loop goes on
        /// with the rest.
        /// </summary>
        public void InitContact(List<Person> entries)
        {
            foreach (var entry in entries)
            {
                InitContact(entry);
            }
        }
        /// <summary>
        /// AddContact is the last step inside the try. Any exception before it drops the whole
        /// person, and its message is added to ErrorMSG.
        /// </summary>
        public void InitContact(Person entry)       //查看參數 轉換成 友訊通記錄系統記錄的格式
        {
            var eMan = new DetailContact();
            try
            {
                // Each of these takes only the first entry of its list, and is null when the list
                // is null or empty.
                eMan._EntyID = entry.Metadata.Sources?.FirstOrDefault()?.Id;
                eMan._Name = entry.Names?.FirstOrDefault()?.DisplayName;
                eMan._NickName = entry.Nicknames?.FirstOrDefault()?.Value;
                eMan._Birthday = GetDate(entry.Birthdays);

                #region 備註內的重要日子、生日

                // Each event takes the first date slot still equal to DateTime.MinValue, and its
                // type goes in the matching description slot. When no slot is free, the event is
                // dropped. An event without a full year, month and day writes MinValue, so its
                // slot still counts as free and the next event overwrites it.
                foreach (var ev in entry.Events ?? Enumerable.Empty<Event>())
                {
                    for (int i = 0; i < eMan.GetImportDateList.Count; i++)
                    {
                        if (eMan.GetImportDateList[i] == DateTime.MinValue)
                        {
                            eMan.GetImportDateList[i] = GetDate(ev.Date);
                            eMan.GetImportDescList[i] = ev.Type;
                            break;
                        }
                    }
                }
                #endregion

                #region 公司名、Title、部門
                // Only the first organization is read. A blank name, title or department becomes
                // an empty string, and without an organization none of the three fields is set.
                var org = entry.Organizations?.FirstOrDefault();

                if (org != null)
                {
                    eMan._CompanyName = string.IsNullOrWhiteSpace(org.Name) ? "" : org.Name;
                    eMan._Titles = string.IsNullOrWhiteSpace(org.Title) ? "" : org.Title;
                    eMan._Department = string.IsNullOrWhiteSpace(org.Department) ? "" : org.Department;
                }

                #endregion
                #region 電子郵件作業

                // The first address fills _Mail and the second fills _Mail2; later ones are
                // ignored. A blank value leaves its slot empty for the next address.
                foreach (var email in entry.EmailAddresses ?? Enumerable.Empty<EmailAddress>())
                {
                    if (string.IsNullOrWhiteSpace(eMan._Mail))
                    {
                        eMan._Mail = email.Value;
                    }
                    else if (string.IsNullOrWhiteSpace(eMan._Mail2))
                    {
                        eMan._Mail2 = email.Value;
                    }
                }
                #endregion

                #region 電話作業

                // Numbers with a blank value are skipped. work and home overwrite, so the last
                // number of each type wins, and workFax, homeFax and otherFax all write _HomeFax.
                // mobile and unknown types fill _CellPhone, then _CellPhone2, and a third is
                // dropped.
                foreach (PhoneNumber number in entry.PhoneNumbers ?? Enumerable.Empty<PhoneNumber>())
                {
                    if (!string.IsNullOrWhiteSpace(number.Value))
                    {
                        switch (number.Type)
                        {
                            case "work":
                                eMan._CompanyPhone = ConvertString(number.Value);
                                break;
                            case "workFax":
                                eMan._HomeFax = ConvertString(number.Value);
                                break;

                            case "home":
                                eMan._HomePhone = ConvertString(number.Value);
                                break;

                            case "homeFax":
                            case "otherFax":
                                eMan._HomeFax = ConvertString(number.Value);
                                break;

                            case "mobile":
                            default:

                                if (string.IsNullOrWhiteSpace(eMan._CellPhone))
                                {
                                    eMan._CellPhone = ConvertPhoneString(number.Value);
                                }
                                else if (string.IsNullOrWhiteSpace(eMan._CellPhone2))
                                {
                                    eMan._CellPhone2 = ConvertPhoneString(number.Value);
                                }

                                break;
                        }
                    }
                }
                #endregion

                #region 地址作業
                // Addresses with a blank type are skipped. work and home overwrite their field.
                // Any other type fills the company address first and the home address second, and
                // is dropped when both are set.
                foreach (Address val in entry.Addresses ?? Enumerable.Empty<Address>())
                {
                    if (!string.IsNullOrWhiteSpace(val.Type))        //先判斷分類
                    {
                        switch (val.Type)
                        {
                            case "work":
                                eMan._CompanyAddr = val.FormattedValue;
                                break;
                            case "home":
                                eMan._HomeAddr = val.FormattedValue;
                                break;
                            default:
                                if (string.IsNullOrWhiteSpace(eMan._CompanyAddr))
                                {
                                    eMan._CompanyAddr = val.FormattedValue;
                                }
                                else if (string.IsNullOrWhiteSpace(eMan._HomeAddr))
                                {
                                    eMan._HomeAddr = val.FormattedValue;
                                }
                                break;
                        }
                    }
                }
                #endregion
                #region url作業
                string strProfile = "";

                // The first non-profile URL becomes the website. The last profile URL seen is used
                // only when no other URL filled it.
                foreach (Url url in entry.Urls ?? Enumerable.Empty<Url>())
                {
                    switch (url.Type)
                    {
                        case "profile":
                            strProfile = url.Value;
                            break;
                        default:

                            if (string.IsNullOrWhiteSpace(eMan._WebSite))
                            {
                                eMan._WebSite = url.Value;
                            }

                            break;
                    }
                }


                if (string.IsNullOrWhiteSpace(eMan._WebSite))
                {
                    eMan._WebSite = strProfile;
                }

                #endregion

                #region 分類
                List<string> strGroup = new List<string>();     //最後轉換的分類

                // One label per contact group membership; others, such as a domain membership, are
                // passed over. A resource name missing from the map gives null, which is joined as
                // an empty label.
                foreach (Membership membership in entry.Memberships ?? Enumerable.Empty<Membership>())
                {
                    System.Console.WriteLine(membership.ETag);
                    if (membership.ContactGroupMembership == null) continue;
                    string name = this.groupNames.Where(y => y.Key == membership.ContactGroupMembership.ContactGroupResourceName).Select(y => y.Value).FirstOrDefault();
                    strGroup.Add(name);
                }

                // Wraps each label as a quoted path and joins the paths with ';'. For example,
                // labels "Work" and "Golf" give "'/My Contacts/Work';'/My Contacts/Golf'". No
                // group memberships give an empty string.
                eMan._Group = string.Join(";", strGroup.Select(x => "'/My Contacts/" + x + "'"));

                #endregion

                #region 備註

                // The first biography with a non-blank value becomes the remark.
                foreach (Biography val in entry.Biographies ?? Enumerable.Empty<Biography>())
                {
                    if (string.IsNullOrWhiteSpace(eMan._Remark))
                    {
                        eMan._Remark = val.Value;
                    }
                }

                #endregion
                AddContact(eMan);
            }
            catch (Exception ex)
            {
                ErrorMSG += ex.Message + Environment.NewLine;
            }
        }
        /// <summary>
        /// Null or empty gives "". Anything else is trimmed, so "  02 " becomes "02" and an
        /// all-space value becomes "".
        /// </summary>
        private string ConvertString(string _Value)     //若參數沒有值，則回傳空白
        {
            if (!string.IsNullOrEmpty(_Value)) return _Value.Trim();

            return "";
        }
        private string ConvertPhoneString(string _Value)
        {

            // Trims, then replaces "+886" with "0" anywhere in the text, e.g. "+886912345678"
            // becomes "0912345678".
            var value = ConvertString(_Value);
            return value.Replace("+886", "0");
        }

        /// <summary>
        /// Reads the first birthday only. A full date is formatted yyyy-MM-dd, so year 1990, month
        /// 5 and day 7 give "1990-05-07". A date missing any part falls back to the birthday's
        /// Text. No birthday, or one without a date, gives "".
        /// </summary>
        private string GetDate(IList<Birthday> items)
        {
            var birthday = items?.FirstOrDefault();
            if (birthday?.Date == null) return "";

            if (birthday.Date.Year.HasValue &&
                            birthday.Date.Month.HasValue &&
                            birthday.Date.Day.HasValue)
            {
                DateTime dt = new DateTime(birthday.Date.Year.Value, birthday.Date.Month.Value, birthday.Date.Day.Value);
                return dt.ToString("yyyy-MM-dd");
            }

            return birthday.Text;
        }

        /// <summary>
        /// Returns DateTime.MinValue unless year, month and day are all present. That value is what
        /// the event loop treats as a free slot.
        /// </summary>
        private DateTime GetDate(Date item)
        {

            if (item.Year.HasValue &&
                            item.Month.HasValue &&
                             item.Day.HasValue)
            {
                DateTime dt = new DateTime(item.Year.Value, item.Month.Value, item.Day.Value);
                return dt;
            }


            return DateTime.MinValue;
        }



    }

}
