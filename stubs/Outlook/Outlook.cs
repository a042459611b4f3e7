// Stand-in for Microsoft.Office.Interop.Outlook: Outlook is a host program and its interop
// assembly is not served here. It holds only the types and members that ExportOutlook calls, and
// reads the contacts folder (contacts and distribution lists, in folder order) from the JSON file
// that OUTLOOK_CONTACTS_FILE names:
//   [ { "EntryID": "...", "FullName": "...", "Birthday": "1980-01-02", ... },
//     { "DLName": "客戶", "Members": [ "<a contact's EntryID>", ... ] } ]
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderContacts = 10 }

    public class Application
    {
        public NameSpace GetNamespace(string type)
        {
            return new NameSpace();
        }
    }

    public class NameSpace
    {
        public void Logon(object profile, object password, object showDialog, object newSession) { }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders folder)
        {
            var items = new Items();
            foreach (JObject item in JArray.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("OUTLOOK_CONTACTS_FILE"))))
            {
                items.Add(item["DLName"] != null ? (object)item.ToObject<DistListItem>() : item.ToObject<ContactItem>());
            }
            return new MAPIFolder { Items = items };
        }
    }

    public class MAPIFolder
    {
        public Items Items { get; set; }
    }

    public class Items : IEnumerable
    {
        readonly List<object> m_items = new List<object>();

        internal void Add(object item) { m_items.Add(item); }

        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class ContactItem
    {
        public string EntryID { get; set; }
        /// <summary>
        /// Outlook reads a contact without a birthday as 4501-01-01.
        /// </summary>
        public DateTime Birthday { get; set; } = new DateTime(4501, 1, 1);
        public string FullName { get; set; }
        public string NickName { get; set; }
        public string Email1Address { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string HomeAddress { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string BusinessAddress { get; set; }
        public string BusinessHomePage { get; set; }
        public string CompanyName { get; set; }
        public string Department { get; set; }
        public string JobTitle { get; set; }
        public DateTime LastModificationTime { get; set; }
    }

    public class DistListItem
    {
        /// <summary>
        /// The 42 characters that wrap a contact's EntryID in a list member's EntryID.
        /// </summary>
        static readonly string MemberWrapper = new string('0', 42);

        public string DLName { get; set; }
        public List<string> Members { get; set; } = new List<string>();

        public int MemberCount { get { return Members.Count; } }

        /// <summary>
        /// Members are numbered from 1.
        /// </summary>
        public Recipient GetMember(int index)
        {
            return new Recipient { EntryID = MemberWrapper + Members[index - 1] };
        }
    }

    public class Recipient
    {
        public string EntryID { get; set; }
    }
}
