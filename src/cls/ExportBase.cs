/*
 * Shared base of the contact exporters. A subclass sets _UserID and _ExportType in its
 * constructor, then hands each parsed contact to AddContact, which stamps both onto it and appends
 * it to the list that ContactsList exposes. The list is never cleared, so it keeps growing for the
 * life of the exporter. CheckFile tests a path before import.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.PeopleService.v1;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Google.Apis.PeopleService.v1.Data;
using System.Security.Policy;
using System.Net.Http;
using Newtonsoft.Json;
using File = System.IO.File;
using System.Net.NetworkInformation;

namespace ContactsImport.cls
{
    public class ExportBase
    {
        protected string _UserID;
        protected DetailContact.ContactSourceType _ExportType;
        public string ErrorMessage { get; set; }

        protected List<DetailContact> ContactsList
        {
            get
            {
                return m_list;
            }

        }
        protected void AddContact(DetailContact dc)
        {
            // The stamp overwrites any user or source the contact already had, and the enum is
            // stored as its integer value.
            dc._UserID = _UserID;
            dc._SourceType = (int)_ExportType;
            m_list.Add(dc);
        }
        /// <summary>
        /// The file is opened for reading only. Any exception, including a missing path, appends the
        /// same "file is open" message, and messages accumulate in ErrorMessage.
        /// </summary>
        public bool CheckFile(string _path)
        {
            try
            {
                using (FileStream fs = new FileStream(_path, FileMode.Open, FileAccess.Read))
                { }
            }
            catch
            {
                ErrorMessage += string.Format("檔案{0}已經開啟，麻煩請先關閉檔案再重新匯入", _path);
                return false;
            }
            return true;
        }
        protected ValueConvt clsVC = new ValueConvt();
        List<DetailContact> m_list = new List<DetailContact>();
    }
}
