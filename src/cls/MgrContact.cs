/*
 * Keeps an in-memory set of imported contacts and works out which ones are shown, which are
 * selected and how each fared on import. Assigning ContactList stores and normalizes the data.
 * ResetFilter then rebuilds the visible GUID list from the group, text, selection and status
 * filters, and the ContactList getter returns the contacts whose GUIDs got through.
 * SetSelectContact builds the selection, and the bulk edits (SetDataStr, SetSubscribe, SetGender
 * and the nickname setters) act on SelectContactList, which is the selection limited to visible
 * contacts. SetImportInit and SetImportResult record a status and running counts per GUID, which
 * drive the row image, the background colour and the status filter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;

using System.Windows.Forms;

using ContactsImport.Model;
using ContactsImport.Enums;

namespace ContactsImport.cls
{
    public class MgrContact
    {
        /// <summary>
        /// Chooses which field GetFilterStr searches; status has no case there, so it falls to the
        /// default and leaves the list unchanged.
        /// </summary>
        public enum Filter { name, phone, mail, status };
        /// <summary>
        /// Import state per GUID: All means no status filter, and Watting marks a contact queued by
        /// SetImportInit whose result has not been recorded yet.
        /// </summary>
        public enum eStatus { All, Error, Add, Update , Watting };
        public Filter FilterType { get; set; }
        public string FilterStr{ get; set; }
        eStatus m_FilterStatus;
        public eStatus FilterStatus {
            get { return m_FilterStatus; }
            set { if (m_FilterStatus != value) { m_FilterStatus = value; } }
        }
        /// <summary>
        /// Read by GetFilterSelect: 0 turns it off, 1 keeps selected contacts, 2 those with a cell
        /// phone, 3 those with a mail, 4 those with both, and any other value keeps the unselected
        /// ones.
        /// </summary>
        public int FilterSelect { get; set; }

        /// <summary>
        /// Every loaded contact, in the current sort order; the filters and the ContactList getter
        /// all read from it.
        /// </summary>
        List<DetailContact> m_ContactList;
        /// <summary>
        /// Maps a group name to its checked flag. When it is nonempty it must hold the key 無群組, or
        /// the indexer in GetFilterGroup throws.
        /// </summary>
        Dictionary<string, bool> m_SourceGroup;

        //for filter
        List<string> m_ImportList;
        /// <summary>
        /// GUIDs the user has checked, kept free of duplicates by SetSelectContact; filtering does
        /// not prune it.
        /// </summary>
        List<string> m_SelectList;
        /// <summary>
        /// Last import status per GUID; a contact with no entry has never been queued.
        /// </summary>
        Dictionary<string, eStatus> m_ImportType;
        /// <summary>
        /// Running totals of import results. Only the Add, Update and Error keys exist, so
        /// GetImportCount with All or Watting throws KeyNotFoundException.
        /// </summary>
        Dictionary<eStatus, int> m_ImportCount;

        /// <summary>
        /// Column last sorted ascending, or empty after a descending sort; IsOrderSame uses it to
        /// toggle the direction.
        /// </summary>
        string m_SortName = "";

        public MgrContact()
        {
            m_ContactList = new List<DetailContact>();
            m_SelectList = new List<string>();
            m_ImportList = new List<string>();

            m_SourceGroup = new Dictionary<string, bool>();
            m_ImportType = new Dictionary<string, eStatus>();

            m_ImportCount = new Dictionary<eStatus, int>();
            ResetImportCount();
        }

        /// <summary>
        /// Empties contacts, filters, selection and statuses but leaves the import counts;
        /// ResetImportCount zeroes those separately.
        /// </summary>
        public void Clear()
        {
            m_ContactList.Clear();
            m_SelectList.Clear();
            m_ImportList.Clear();
            m_SourceGroup.Clear();
            m_ImportType.Clear();
        }

        public void ResetImportCount()
        {
            m_ImportCount.Clear();
            m_ImportCount[eStatus.Add] = 0;
            m_ImportCount[eStatus.Update] = 0;
            m_ImportCount[eStatus.Error] = 0;
        }

        /// <summary>
        /// True when the last ResetFilter left at least one GUID visible, not merely when contacts
        /// are loaded.
        /// </summary>
        public bool IsContactData {
            get { return m_ImportList.Count > 0; }
        }
        public bool IsSourceGroup {
            get { return m_SourceGroup.Count > 0; }
        }

        /// <summary>
        /// Rebuilds m_ImportList, the visible GUIDs, in a fixed order: a base list (the checked
        /// groups if any group is known, else every contact), then the text, selection and status
        /// steps. Each active step replaces the list with its own result. The final Distinct
        /// removes the duplicates GetFilterGroup makes for contacts in several groups; without it
        /// the ContactList getter would yield such a contact once per copy.
        /// </summary>
        public void ResetFilter()
        {
            m_ImportList.Clear();

            m_ImportList = (m_SourceGroup.Count > 0) ? GetFilterGroup : m_ContactList.Select(x => x._GUID).ToList();

            if (!String.IsNullOrWhiteSpace(FilterStr))
            {
                m_ImportList = GetFilterStr;
            }
            if (FilterSelect != 0)
            {
                m_ImportList = GetFilterSelect;
            }
            // Runs last, so the status filter narrows whatever the earlier steps produced.
            if (FilterStatus != eStatus.All)
            {
                m_ImportList = GetFilterStatus;
            }

            m_ImportList = m_ImportList.Distinct().ToList();
        }

        public List<DetailContact> ContactList { 
            get { 
                // Cross-joins contacts with the visible GUIDs, so the output follows m_ContactList
                // order (the current sort) and skips contacts whose name is empty.
                return m_ContactList.SelectMany(x => m_ImportList, (x, y) => new { x, y })
                    .Where(c => c.x._GUID == c.y && c.x._Name != "")
                    .Select(c => c.x).ToList(); 
            }
            // Replaces the list and rewrites each listed string field, plus the import
            // descriptions, turning null or whitespace-only values into an empty string; the
            // filters and nickname code compare against "" and depend on this. m_ImportList is not
            // touched, so new contacts only become visible after ResetFilter.
            set { 
                m_ContactList = value;
                foreach (DetailContact dtContact in m_ContactList)
                {
                     dtContact._Name = GetValue(dtContact._Name);
                     dtContact._EName = GetValue(dtContact._EName);
                     dtContact._NickName = GetValue(dtContact._NickName);
                     dtContact._CellPhone = GetValue(dtContact._CellPhone);
                     dtContact._CellPhone2 = GetValue(dtContact._CellPhone2);
                     dtContact._Mail = GetValue(dtContact._Mail);
                     dtContact._Mail2 = GetValue(dtContact._Mail2);
                     dtContact._UnderPlace = GetValue(dtContact._UnderPlace);
                     dtContact._WebSite = GetValue(dtContact._WebSite);
                     dtContact._Birthday = GetValue(dtContact._Birthday);
                     dtContact._HomePhone = GetValue(dtContact._HomePhone);
                     dtContact._HomeFax = GetValue(dtContact._HomeFax);
                     dtContact._HomeAddr = GetValue(dtContact._HomeAddr);
                     dtContact._CompanyName = GetValue(dtContact._CompanyName);
                     dtContact._Department = GetValue(dtContact._Department);
                     dtContact._Titles = GetValue(dtContact._Titles);
                     dtContact._CompanyPhone = GetValue(dtContact._CompanyPhone);
                     dtContact._CompanyFax = GetValue(dtContact._CompanyFax);
                     dtContact._CompanyAddr = GetValue(dtContact._CompanyAddr);
                     dtContact._Group = GetValue(dtContact._Group);
                     dtContact._Remark = GetValue(dtContact._Remark);

                     var lst = new List<string>();
                     foreach (var desc in dtContact.GetImportDescList)
                     {
                         lst.Add(GetValue(desc));
                     }
                     dtContact.SetImportDesc(lst);
                }
            }
        }
        string GetValue(string _v) { return (!String.IsNullOrWhiteSpace(_v)) ? _v : ""; }
 
        /// <summary>
        /// Selected contacts that are also visible, in display order. The query runs again on each
        /// enumeration, so a filter change alters which contacts a later bulk edit reaches.
        /// </summary>
        public IEnumerable<DetailContact> SelectContactList
        {
            get {
                var current = from cdt in this.ContactList
                              join imst in m_SelectList on cdt._GUID equals imst
                              select cdt;

                return current;
            }
        }
        public int SelectContactCount { get { return m_SelectList.Count(); } }

        public Dictionary<string, bool> SourceGroup { get { return m_SourceGroup; } set { m_SourceGroup = value; } }

        /// <summary>
        /// Searches all loaded contacts, ignoring filters, and returns null for an unknown GUID.
        /// </summary>
        public DetailContact GetContact(string _GUID)
        {
            return m_ContactList.Where(x => x._GUID == _GUID).FirstOrDefault();
        }
        public int GetImportCount(eStatus status)
        {
            return m_ImportCount[status];
        }

        /// <summary>
        /// Checking adds the GUID at most once; unchecking removes it and does nothing if it was
        /// not selected.
        /// </summary>
        public void SetSelectContact(string _GUID, bool bCheck)
        {
            if (bCheck)
            {
                if (!IsSelect(_GUID))
                {
                    m_SelectList.Add(_GUID);
                }
            }
            else
            {
                m_SelectList.Remove(_GUID);
            }
        }

        /// <summary>
        /// Failure and any unlisted kind count as Error. The matching total goes up by one and the
        /// GUID's status is overwritten, so two results for one GUID are counted twice but only the
        /// last one is kept.
        /// </summary>
        public void SetImportResult(string _GUID, ResultObject<ContactImportResultKind> iResult)
        {
            var status = eStatus.Error;
            switch (iResult.Data)
            {
                case ContactImportResultKind.Failure:
                    status = eStatus.Error;
                    break;
                case ContactImportResultKind.Create:
                    status = eStatus.Add;
                    break;
                case ContactImportResultKind.Update:
                    status = eStatus.Update;
                    break;
                default:
                    break;
            }
            m_ImportCount[status] = m_ImportCount[status] + 1;
            m_ImportType[_GUID] = status;
        }

        /// <summary>
        /// Marks each contact Watting, which gives the fallback image and matches a Watting status
        /// filter; the counts are not reset.
        /// </summary>
        public void SetImportInit(List<DetailContact> dcs)
        {
            foreach (DetailContact dtData in dcs)
            {
                m_ImportType[dtData._GUID] = eStatus.Watting;
            }
        }

        /// <summary>
        /// Returns null for contacts never queued, and the fallback image for Watting.
        /// </summary>
        public Image GetImportImage(string _GUID)
        {
            if (!m_ImportType.ContainsKey(_GUID))
            {
                return null;
            }
            switch (m_ImportType[_GUID])
            {
                case eStatus.Error:
                    return Properties.Resources._0;
                case eStatus.Add:
                    return Properties.Resources._1;
                case eStatus.Update:
                    return Properties.Resources._2;
                default:
                    return Properties.Resources._null;
            }
        }
        public bool IsChangeBGColor(string _GUID)
        {
            return m_ImportType.ContainsKey(_GUID) ? m_ImportType[_GUID] == eStatus.Add || m_ImportType[_GUID] == eStatus.Update : false;
        }
        public bool IsAdd(string _GUID)
        {
            return m_ImportType.ContainsKey(_GUID) ? m_ImportType[_GUID] == eStatus.Add  : false;
        }
        public bool IsSelect(string _GUID)
        {
            string retval = m_SelectList.Find(y => y == _GUID);
            return (retval != null);
        }
        public bool IsSelect()
        {
            return (m_SelectList.Count > 0);
        }

        /// <summary>
        /// Returns true only on the second call in a row with the same name. Example: 姓名 gives
        /// false (ascending, remembered), 姓名 again gives true (descending, cleared), and a third 姓名
        /// gives false again; a different column always starts ascending.
        /// </summary>
        bool IsOrderSame(string SortName) { m_SortName = (m_SortName == SortName) ? "" : SortName; return (m_SortName == ""); }
        /// <summary>
        /// Sorts ascending first, then descending when IsOrderSame reports a repeat. Both
        /// assignments go through the ContactList setter, so values are normalized again.
        /// m_ImportList is kept, and the getter shows the new order. An unlisted name changes
        /// neither the order nor m_SortName.
        /// </summary>
        public void ReSortContactList(string SortName)
        {
            switch (SortName)
            {
                case "姓名":
                    ContactList = m_ContactList.OrderBy(x => x._Name).ToList();
                    if (IsOrderSame(SortName)) ContactList = m_ContactList.OrderByDescending(x => x._Name).ToList();
                    break;
                case "暱稱":
                    ContactList = m_ContactList.OrderBy(x => x._NickName).ToList();
                    if (IsOrderSame(SortName)) ContactList = m_ContactList.OrderByDescending(x => x._NickName).ToList();
                    break;
                case "手機":
                    ContactList = m_ContactList.OrderBy(x => x._CellPhone).ToList();
                    if (IsOrderSame(SortName)) ContactList = m_ContactList.OrderByDescending(x => x._CellPhone).ToList();
                    break;
                case "郵件":
                    ContactList = m_ContactList.OrderBy(x => x._Mail).ToList();
                    if (IsOrderSame(SortName)) ContactList = m_ContactList.OrderByDescending(x => x._Mail).ToList();
                    break;
                case "生日":
                    ContactList = m_ContactList.OrderBy(x => x._Birthday).ToList();
                    if (IsOrderSame(SortName)) ContactList = m_ContactList.OrderByDescending(x => x._Birthday).ToList();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Collects the GUIDs of contacts in any checked group, once per matching group;
        /// ResetFilter removes the resulting duplicates.
        /// </summary>
        List<string> GetFilterGroup
        {
            get {
                var lst = new List<string>();
                var lstSource = m_SourceGroup.Where(x => x.Value).Select(x => x.Key).ToList();
                var lstFind = new List<string>();

                // Group names are stored in _Group as the last part of a quoted path. For example,
                // "'/客戶';'/朋友'" matches both 客戶 and 朋友, and that contact's GUID is added
                // twice, while "'/大客戶'" does not match 客戶.
                lstSource.ForEach(x => { lstFind.Add("/" + x + "'"); });

                List<string> lstFindGroup = m_ContactList.SelectMany(x => lstFind, (x, y) => new { x, y })
                    .Where(c => c.x._Group.Contains(c.y))
                    .Select(c => c.x._GUID).ToList();
                 lst.AddRange(lstFindGroup);

                // The 無群組 entry adds contacts whose _Group is empty.
                if (m_SourceGroup["無群組"])
                {
                    lst.AddRange(m_ContactList.Where(x => x._Group == "").Select(x => x._GUID).ToList());
                }
                return lst;
            }
        }

        /// <summary>
        /// Case-sensitive ordinal substring match on the chosen field, returning matching GUIDs in
        /// contact order.
        /// </summary>
        List<string> GetFilterStr
        {
            get {
                switch (FilterType)
                {
                    case Filter.name:
                        return m_ContactList.Where(x => (x._Name != null) && x._Name.Contains(FilterStr)).Select(x => x._GUID).ToList();
                    case Filter.mail:
                        return m_ContactList.Where(x => (x._Mail != null) && x._Mail.Contains(FilterStr)).Select(x => x._GUID).ToList();
                    case Filter.phone:
                        return m_ContactList.Where(x => (x._CellPhone != null) && x._CellPhone.Contains(FilterStr)).Select(x => x._GUID).ToList();
                    default:
                        return m_ImportList;
                }
            }
        }
        /// <summary>
        /// Keeps visible GUIDs whose recorded status equals FilterStatus; GUIDs with no status
        /// entry are dropped.
        /// </summary>
        List<string> GetFilterStatus
        {
            get {
                var current = from mil in m_ImportList
                              from mtd in m_ImportType      
                              where mil == mtd.Key && mtd.Value == FilterStatus
                              select mil;

                 return current.ToList();
            }
        }

        /// <summary>
        /// Case 1 keeps visible GUIDs that are selected. Cases 2 to 4 read the ContactList getter,
        /// so they narrow the current visible list, and an empty string counts as missing, which
        /// the setter's normalization keeps consistent.
        /// </summary>
        List<string> GetFilterSelect
        {
            get {
                switch (FilterSelect)
                {
                    case 1:
                        var current = from mil in m_ImportList
                                      from msl in m_SelectList
                                      where mil == msl
                                      select mil;
                        return current.ToList();
                    case 2:
                        return ContactList.Where(x => x._CellPhone != "").Select(x => x._GUID).ToList();
                    case 3:
                        return ContactList.Where(x => x._Mail != "").Select(x => x._GUID).ToList();
                    case 4:
                        return ContactList.Where(x => x._CellPhone != "" && x._Mail != "").Select(x => x._GUID).ToList();
                    // Values outside 1 to 4 keep the visible GUIDs that are not selected.
                    default:
                        return m_ImportList.Except(m_SelectList).ToList();
                }
            }
        }

        /// <summary>
        /// Selected, visible contacts with no nickname. The nickname builders below fill only
        /// these, so they never overwrite an existing nickname.
        /// </summary>
        List<DetailContact> NoNickNamels {
            get {
                return SelectContactList.Where(x => x._NickName == "").ToList();
            }
        }
        /// <summary>
        /// Selected, visible contacts whose gender is still 0.
        /// </summary>
        List<DetailContact> NoGenderls {
            get { 
                return SelectContactList.Where(x => x._Gender == 0).ToList(); 
            }
        }
        /// <summary>
        /// Writes one field, chosen by the column keyword, on every selected visible contact; an
        /// unknown keyword changes nothing. For 認識時間 the value goes through DateTime.Parse with the
        /// current culture inside the loop, so an unparseable value throws on the first contact
        /// before any contact is changed.
        /// </summary>
        public void SetDataStr(string keyword, string value)
        {
            foreach (DetailContact dcData in SelectContactList)
            {
                switch (keyword)
                {
                    case "認識場合":
                        dcData._UnderPlace = value;
                        break;
                    case "認識時間":
                        dcData._UnderTime = DateTime.Parse(value);
                        break;
                    case "公司職稱":
                        dcData._Titles = value;
                        break;
                    case "公司名稱":
                        dcData._CompanyName = value;
                        break;
                    case "公司地址":
                        dcData._CompanyAddr = value;
                        break;
                    case "公司電話":
                        dcData._CompanyPhone = value;
                        break;
                    case "公司傳真":
                        dcData._CompanyFax = value;
                        break;
                    default:
                        break;
                }
            }
        }
        public void SetSubscribe(bool bSubscribe)
        {
            foreach (DetailContact dcData in SelectContactList)
            {
                dcData._IsSubscribe = bSubscribe;
            }
        }
        /// <summary>
        /// Gender 0 clears it on every selected contact. Any other value only fills contacts whose
        /// gender is 0, leaving genders already set.
        /// </summary>
        public void SetGender(int iGender)
        {
            if (iGender == 0)
            {
                foreach (DetailContact dcData in SelectContactList)
                {
                    dcData._Gender = iGender;
                }
            }
            else
            {
                foreach (DetailContact dcData in NoGenderls)
                {
                    dcData._Gender = iGender;
                }
            }
        }

        /// <summary>
        /// Uses the last iWord characters of the name as the nickname when each one passes
        /// CheckChineseString. Example: a three-character name with iWord 2 gives its last two
        /// characters. A name shorter than iWord is skipped.
        /// </summary>
        public void SetNickName2NameWord(int iWord)
        {
            foreach (DetailContact dcData in NoNickNamels)
            {
                if (dcData._Name.Length >= iWord)
                {
                    string strTemp = dcData._Name.Substring(dcData._Name.Length - iWord, iWord);
                    bool bCorrect = true;
                    for (int i= 0; i<strTemp.Length; i++)
                    {
                        bCorrect = CheckChineseString(strTemp, i);
                        if (bCorrect == false) break;
                    }
                    if (bCorrect)
                    {
                        dcData._NickName = strTemp;
                    }
                }
            }
        }
        public void SetNickName2Name()
        {
            foreach (DetailContact dcData in NoNickNamels)
            {
                if (!String.IsNullOrEmpty(dcData._Name))
                {
                    dcData._NickName = dcData._Name;
                }
            }
        }
        public void SetNickName2EName()
        {
            foreach (DetailContact dcData in NoNickNamels)
            {
                if (!String.IsNullOrEmpty(dcData._EName))
                {
                    dcData._NickName = dcData._EName;
                }
            }
        }
        public void SetNickNameClear()
        {
            foreach (DetailContact dcData in SelectContactList)
            {
                dcData._NickName = "";
            }
        }
        
        /// <summary>
        /// Builds the nickname from the name's first character plus a suffix for gender 1 or 2.
        /// Empty names fail CheckChineseString and are skipped, and other gender values set
        /// nothing.
        /// </summary>
        public void SetNickName2Gender()
        {
            foreach (DetailContact dcData in NoNickNamels)
            {
                if (dcData._Gender != 0 && CheckChineseString(dcData._Name , 0))
                {
                    if (dcData._Gender == 1) dcData._NickName = dcData._Name[0] + "先生";
                    if (dcData._Gender == 2) dcData._NickName = dcData._Name[0] + "小姐";
                }
            }
        }

        /// <summary>
        /// Joins the name's first character and the title, only for names that start with a
        /// character in the tested range and contacts that have a title.
        /// </summary>
        public void SetNickName2Job()
        {
            foreach (DetailContact dcData in NoNickNamels)
            {
                if (CheckChineseString(dcData._Name, 0) && !String.IsNullOrEmpty(dcData._Titles))
                {
                    dcData._NickName = dcData._Name[0] + dcData._Titles;
                }
            }
        }

        /// <summary>
        /// Tests whether the code point at the index lies in 4E00–9FFF, the CJK Unified Ideographs
        /// block. An empty string gives false. A surrogate pair yields a code point above the range
        /// and so gives false, while a lone surrogate makes Char.ConvertToUtf32 throw.
        /// </summary>
        bool CheckChineseString(string strInputString, int intIndexNumber)
        {
            int intUnicodeCharIndex = 0;
            int intStartPoint = System.Convert.ToInt32("4e00", 16);
            int intEndPoint = System.Convert.ToInt32("9fff", 16);

            if (strInputString != "")
            {
                intUnicodeCharIndex = Char.ConvertToUtf32(strInputString, intIndexNumber);
                if (intUnicodeCharIndex >= intStartPoint && intUnicodeCharIndex <= intEndPoint)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
