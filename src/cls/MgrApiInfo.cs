/*
 * Reads a login reply list by position. A single element is an error message; with two or more,
 * the first is the GUID and the second a key, and the third and fourth hold user-info and
 * group-list JSON. Member and MemberGroup deserialize again on every read, and slots that are
 * absent give defaults rather than null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ContactsImport.cls
{
    /// <summary>
    /// 機構api 回傳值
    /// </summary>
    public class MgrApiInfo
    {
        public void Clear()
        {
            ImportValue.Clear();
        }
        /// <summary>
        /// The setter keeps the caller's list itself, so later changes to it show through every
        /// getter, and Clear empties that same list.
        /// </summary>
        public List<string> LoginMsg { get { return ImportValue; } set { ImportValue = value; } }
        public ImportUserInfo Member { get {
                if (!string.IsNullOrEmpty(USERINFO))
                {
                    
                    // Each read returns a new object, so edits to it are not kept for the next
                    // read.
                    return JsonConvert.DeserializeObject<ImportUserInfo>(USERINFO);
                }
                else
                    return new ImportUserInfo { UserID = "",ImportCount="0" };
            } }
        public List<tbgroup> MemberGroup
        {
           
             get
            {
                if(!string.IsNullOrEmpty(GROUPINFO))
                {
                    
                    return JsonConvert.DeserializeObject<List<tbgroup>>(GROUPINFO);
                }
                else
                    return new List<tbgroup>();
            }
        }


        public bool IsLogin
        {
            get
            {
                return !string.IsNullOrEmpty(GUID);
            }
        }
        public string ERRORMSG
        {
            get
            {
                // Exactly one element marks an error reply: ["bad password"] gives ERRORMSG "bad
                // password", GUID "" and so IsLogin false.
                if (ImportValue.Count == 1)
                    return ImportValue[0];
                return "";
            }
        }
        public string GUID { get {
                // With two or more elements there is no error message, and the first element is
                // the GUID that IsLogin tests.
                if (ImportValue.Count >= 2)
                    return ImportValue[0];
                return "";
            } }
        private string MDFKEY
        {
            get
            {
                if (ImportValue.Count >= 2)
                    return ImportValue[1];
                return "";
            }
        }
        private string USERINFO
        {
            get
            {
                if (ImportValue.Count >= 3)
                    return ImportValue[2];
                return "";
            }
        }
        private string GROUPINFO
        {
            get
            {
                if (ImportValue.Count >= 4)
                    return ImportValue[3];
                return "";
            }
        }
        private List<string> ImportValue = new List<string>();
    }
}
