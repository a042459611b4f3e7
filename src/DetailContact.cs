/*
 * Holds one contact's fields, with every text field defaulting to "" so none is null on a fresh
 * instance. The six import dates and six remarks are not stored in fields of their own. Each
 * numbered property reads and writes one index of two lists. So the properties, the lists from the
 * getters and any list handed to the setters all show the same values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ContactsImport
{
    /// <summary>
    /// One contact as every exporter produces it and the import sends it. Text fields start as ""
    /// and the six important dates start as DateTime.MinValue, the value that marks a free slot.
    /// </summary>
    public class DetailContact
    {
        /// <summary>
        /// Members take the values 0 to 7 in the listed order, Excel being 0.
        /// </summary>
        public enum ContactSourceType { Excel, iCloud, Outlook, Google, ChinaLife, Mli, NanShan, Syralor }

        /// <summary>
        /// Each instance gets a new GUID string, so two contacts differ unless one is assigned.
        /// </summary>
        public string _GUID { get; set; } = Guid.NewGuid().ToString();
        public string _UserID { get; set; } = "";
        public int _SourceType { get; set; }
        public string _EntyID { get; set; } = "";
        public string _Name { get; set; } = "";
        public string _EName { get; set; } = "";
        public string _NickName { get; set; } = "";
        /// <summary>
        /// 0 not set, 1 男, 2 女.
        /// </summary>
        public int _Gender { get; set; }
        public string _Birthday { get; set; } = "";
        public string _CellPhone { get; set; } = "";
        public string _CellPhone2 { get; set; } = "";
        public string _Mail { get; set; } = "";
        public string _Mail2 { get; set; } = "";
        public string _HomePhone { get; set; } = "";
        public string _HomeFax { get; set; } = "";
        public string _HomeAddr { get; set; } = "";
        public string _CompanyName { get; set; } = "";
        public string _Department { get; set; } = "";
        public string _Titles { get; set; } = "";
        public string _CompanyPhone { get; set; } = "";
        public string _CompanyFax { get; set; } = "";
        public string _CompanyAddr { get; set; } = "";
        public string _WebSite { get; set; } = "";
        public string _UnderPlace { get; set; } = "";
        /// <summary>
        /// Left unset, this and _LastModifyTime hold default(DateTime), which is DateTime.MinValue.
        /// </summary>
        public DateTime _UnderTime { get; set; }
        public DateTime _LastModifyTime { get; set; }
        public string _Group { get; set; } = "";
        public string _Remark { get; set; } = "";
        public int _Loyalty { get; set; }
        public bool _IsSubscribe { get; set; }

        /// <summary>
        /// The list has six slots from the start, so the numbered properties below can index 0 to 5
        /// without a check.
        /// </summary>
        List<DateTime> m_ImportDate = Enumerable.Repeat(DateTime.MinValue, 6).ToList();
        /// <summary>
        /// Indexed the same way as the date list, with _ImportRemark1 at 0 through _ImportRemark6
        /// at 5.
        /// </summary>
        List<string> m_ImportDesc = Enumerable.Repeat("", 6).ToList();

        /// <summary>
        /// The live slot lists: callers assign by index.
        /// </summary>
        public List<DateTime> GetImportDateList { get { return m_ImportDate; } }
        public List<string> GetImportDescList { get { return m_ImportDesc; } }

        /// <summary>
        /// Stores the caller's list itself rather than a copy, so later edits on either side show
        /// through _ImportDate1 to _ImportDate6. The list must hold at least six entries, or the
        /// higher properties throw ArgumentOutOfRangeException.
        /// </summary>
        public void SetImportDate(List<DateTime> dates) { m_ImportDate = dates; }
        /// <summary>
        /// The same rule holds for remarks: the list is kept as given and needs six entries for
        /// _ImportRemark1 to _ImportRemark6.
        /// </summary>
        public void SetImportDesc(List<string> descs) { m_ImportDesc = descs; }

        public DateTime _ImportDate1 { get { return m_ImportDate[0]; } set { m_ImportDate[0] = value; } }
        public DateTime _ImportDate2 { get { return m_ImportDate[1]; } set { m_ImportDate[1] = value; } }
        public DateTime _ImportDate3 { get { return m_ImportDate[2]; } set { m_ImportDate[2] = value; } }
        public DateTime _ImportDate4 { get { return m_ImportDate[3]; } set { m_ImportDate[3] = value; } }
        public DateTime _ImportDate5 { get { return m_ImportDate[4]; } set { m_ImportDate[4] = value; } }
        public DateTime _ImportDate6 { get { return m_ImportDate[5]; } set { m_ImportDate[5] = value; } }
        public string _ImportRemark1 { get { return m_ImportDesc[0]; } set { m_ImportDesc[0] = value; } }
        public string _ImportRemark2 { get { return m_ImportDesc[1]; } set { m_ImportDesc[1] = value; } }
        public string _ImportRemark3 { get { return m_ImportDesc[2]; } set { m_ImportDesc[2] = value; } }
        public string _ImportRemark4 { get { return m_ImportDesc[3]; } set { m_ImportDesc[3] = value; } }
        public string _ImportRemark5 { get { return m_ImportDesc[4]; } set { m_ImportDesc[4] = value; } }
        public string _ImportRemark6 { get { return m_ImportDesc[5]; } set { m_ImportDesc[5] = value; } }
    }
}
