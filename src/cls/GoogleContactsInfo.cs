/*
 * Newtonsoft.Json shapes for a Google contacts feed and a group feed. Each feed object holds a
 * total count and an entry list. Many JSON values arrive wrapped as an object with a "$t" member
 * and are read through ValueT. Raw members are private properties tagged with JsonProperty, which
 * Json.NET still fills. Public read-only properties flatten them into plain strings for
 * ExportGoogleNew, giving "" where an optional member is missing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ContactsImport.cls
{
    // 單筆聯絡人
    public class GoogleContactsInfo
    {
        [JsonProperty("feed")]
        private GoogleFeed _Feed { get; set; }
        // 聯絡人數量
        public int Count
        {
            get
            {
                // Runs int.Parse on the feed's total text, so it throws when the feed or total is
                // missing or the text is not a whole number.
                return int.Parse(_Feed.Total._v);
            }
        }
        // 聯絡人資訊
        public List<GoogleContacts> list
        {
            get
            {
                // Returns the entry list as deserialized, which is null when the feed has no entry
                // member.
                return _Feed.list;
            }
        }

        public bool bLink;
    }
    // 聯絡人feed
    public class GoogleFeed
    {
        [JsonProperty("openSearch$totalResults")]
        public ValueT Total { get; set; }
        [JsonProperty("entry")]
        public List<GoogleContacts> list { get; set; }

    }

    // 聯絡人內容
    public class GoogleContacts
    {
        [JsonProperty("id")]
        private ValueT m_id { get; set; }
        [JsonProperty("title")]
        private ValueT m_title { get; set; }
        [JsonProperty("content")]
        private ValueT m_content { get; set; }
        [JsonProperty("gContact$nickname", NullValueHandling = NullValueHandling.Include)]
        private ValueT m_nickname { get; set; }
        [JsonProperty("gContact$birthday", NullValueHandling = NullValueHandling.Include)]
        private ValueWhen m_birthday { get; set; }
        [JsonProperty("gd$organization", NullValueHandling = NullValueHandling.Include)]
        private List<ValueORG> m_org { get; set; }

        [JsonProperty("gd$email", NullValueHandling = NullValueHandling.Include)]
        public List<ValueMail> Emails { get; set; }

        [JsonProperty("gd$phoneNumber", NullValueHandling = NullValueHandling.Include)]
        public List<ValuePhone> Phonenumbers { get; set; }

        [JsonProperty("gd$structuredPostalAddress", NullValueHandling = NullValueHandling.Include)]
        public List<ValueAddress> PostalAddresses { get; set; }
        [JsonProperty("gContact$event", NullValueHandling = NullValueHandling.Include)]
        public List<ValueEvent> Events { get; set; }
        [JsonProperty("gContact$website", NullValueHandling = NullValueHandling.Include)]
        public List<ValueWebSite> Websites { get; set; }

        [JsonProperty("gContact$groupMembershipInfo", NullValueHandling = NullValueHandling.Include)]
        public List<ValueGroup> GroupMembership { get; set; }


        /// <summary>
        /// 所有屬性
        /// </summary>
        /// 

        public string ID
        {
            get
            {
                // Keeps the text after the last '/', so "a/b/c123" gives "c123". An id without '/'
                // is returned whole.
                var ss = m_id._v.Split('/');
                if (ss.Length < 1) return "";
                return ss[ss.Length - 1];
            }
        }
        public string Name
        {
            get
            {
                // The contact's name is the entry's title text.
                return m_title._v;
            }
        }
        public string Nickname
        {
            get
            {
                // Nickname, Birthday and Note each return "" when their member is absent from the
                // entry.
                if (m_nickname != null)
                {
                    return m_nickname._v;
                }
                return "";
            }
        }
        public string Birthday
        {
            get
            {
                if (m_birthday != null)
                {
                    return m_birthday._v;
                }
                return "";
            }
        }
        public bool IsGetOGR
        {
            get
            {
                // True when at least one organization is present. Company and CompanyTitle read
                // only the first one, and return "" for a missing name or title.
                return (m_org != null && m_org.Count > 0);
            }
        }
        public string Company
        {
            get
            {
                if (IsGetOGR)
                {
                    if(m_org[0].name != null)
                    {
                        return m_org[0].name._v;
                    }else
                    {
                        return "";
                    }
                    
                }
                else
                {
                    return "";
                }
            }
        }
        public string CompanyTitle
        {
            get
            {
                if (IsGetOGR)
                {
                    if(m_org[0].title != null)
                    {
                        return m_org[0].title._v;
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
        }
        public string Note
        {
            get
            {
                if (m_content != null)
                {
                    return m_content._v;
                }
                else
                {
                    return "";
                }

            }
        }

    }

    // 單筆群組
    public class GoogleGroupInfo
    {
        [JsonProperty("feed")]
        private GoogleGroupFeed _Feed { get; set; }
        // 聯絡人數量
        public int Count
        {
            get
            {
                // Parses the group feed's total the same way as the contact feed's Count.
                return int.Parse(_Feed.Total._v);
            }
        }
        // 聯絡人資訊
        public List<GoogleGroup> list
        {
            get
            {
                return _Feed.list;
            }
        }

        public bool bLink;
    }
    // 群組feed
    public class GoogleGroupFeed
    {
        [JsonProperty("openSearch$totalResults")]
        public ValueT Total { get; set; }
        [JsonProperty("entry")]
        public List<GoogleGroup> list { get; set; }

    }

    // 群組內容
    public class GoogleGroup
    {
        [JsonProperty("id")]
        private ValueT m_id { get; set; }
        [JsonProperty("title")]
        private ValueT m_title { get; set; }

        /// <summary>
        /// The group ID is kept whole, not cut at '/', because ExportGoogleNew compares it with
        /// each membership href as stored.
        /// </summary>
        public string ID
        {
            get
            {
                return m_id._v;
            }
        }
        public string Title
        {
            get
            {
                return m_title._v;
            }
        }
    }


    /// <summary>
    /// class定義
    /// </summary>
    public class ValueT
    {
        /// <summary>
        /// Holds the "$t" member that wraps most text values in these feeds.
        /// </summary>
        [JsonProperty("$t")]
        public string _v { get; set; }
    }
    public class ValueWhen
    {
        /// <summary>
        /// The birthday arrives as a "when" string and is parsed later by ExportGoogleNew.
        /// </summary>
        [JsonProperty("when")]
        public string _v { get; set; }
    };
    public class ValueTime
    {
        [JsonProperty("startTime")]
        public string time { get; set; }
    };
    public class ValueORG
    {
        [JsonProperty("rel")]
        public string rel { get; set; }
        [JsonProperty("gd$orgName")]
        public ValueT name { get; set; }
        [JsonProperty("gd$orgTitle")]
        public ValueT title { get; set; }
    }
    public class ValueMail
    {
        [JsonProperty("address")]
        public string Address { get; set; }
        [JsonProperty("rel")]
        public string rel { get; set; }

    }
    public class ValuePhone
    {
        /// <summary>
        /// The phone text sits directly in "$t". rel carries a type after a '#', which
        /// ExportGoogleNew splits off.
        /// </summary>
        [JsonProperty("$t")]
        public string Value { get; set; }
        [JsonProperty("rel")]
        public string Rel { get; set; }

    }
    public class ValueAddress
    {
        /// <summary>
        /// ExportGoogleNew searches this rel text for "home" or "work".
        /// </summary>
        [JsonProperty("rel")]
        public string Rel { get; set; }
        [JsonProperty("gd$formattedAddress")]
        private ValueT addr { get; set; }
        public string FormattedAddress
        {
            get
            {
                return addr._v;
            }
        }

    }
    public class ValueEvent
    {
        [JsonProperty("rel")]
        private string rel { get; set; }
        [JsonProperty("label")]
        private string label { get; set; }

        [JsonProperty("gd$when")]
        private ValueTime time { get; set; }

        public string Relation
        {
            get
            {
                // "anniversary" becomes a fixed label, any other non-blank rel is returned as is,
                // and otherwise the free-text label is used.
                if (rel == "anniversary") return "週年紀念日";
                if (!string.IsNullOrWhiteSpace(rel)) return rel;
                return label;
            }
        }

        public DateTime StartTime
        {
            get
            {
                // Parses the startTime string with DateTime.Parse on every read, so a missing or
                // unreadable time throws.
                return DateTime.Parse(time.time);
            }
        }

    }

    public class ValueWebSite
    {
        [JsonProperty("rel")]
        public string rel { get; set; }
        [JsonProperty("href")]
        public string Href { get; set; }
    }

    public class ValueGroup
    {
        /// <summary>
        /// The href of one membership, matched against GoogleGroup.ID through the groupNames map.
        /// </summary>
        [JsonProperty("href")]
        public string HRef { get; set; }
    }
}
