/*
 * Tests for the contact readers. Each one feeds a JSON source to a reader: an environment variable
 * points the ExportOutlook reader or the People service calls at a temp file, or the data is built
 * or deserialized in the test. The readers are ExportOutlook, ExportGoogle2020 and
 * ExportGoogleNew. Their DetailContact results are compared as '|'-separated rows built by Show,
 * and their group dictionaries are compared by key order. Show and Temp come from ExportFileTests
 * through the static using.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ContactsImport.cls;
using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;
using Newtonsoft.Json;
using Xunit;
using static ContactsImport.Tests.ExportFileTests;

namespace ContactsImport.Tests
{
    // Tests that set OUTLOOK_CONTACTS_FILE or GOOGLE_PEOPLE_FILE stay in this class: xunit runs them one at a time.
    public class ExportStandInTests
    {
        /// <summary>
        /// Writes the JSON to a fresh temp file and points the process-wide variable at it. The
        /// variable stays set after the test, and a later call for the same variable replaces the
        /// path.
        /// </summary>
        static void SetFile(string variable, string json)
        {
            string path = Temp(".json");
            File.WriteAllText(path, json);
            Environment.SetEnvironmentVariable(variable, path);
        }

        /// <summary>
        /// Distribution lists may come before their members. The expected rows show that A1 still
        /// collects both lists, in folder order.
        /// </summary>
        [Fact]
        public void Outlook_ReadsContactsAndDistributionLists()
        {
            // The VIP list comes before its member in the folder.
            SetFile("OUTLOOK_CONTACTS_FILE", @"[
  { ""DLName"": ""VIP"", ""Members"": [ ""A1"" ] },
  { ""EntryID"": ""A1"", ""FullName"": ""王小明"", ""NickName"": ""阿明"", ""Email1Address"": ""ming@ex.tw"", ""MobileTelephoneNumber"": ""0912-345-678"",
    ""HomeAddress"": ""台北市\r\n信義路1號"", ""Birthday"": ""1980-05-06"" },
  { ""EntryID"": ""A2"", ""FullName"": ""陳美麗"", ""MobileTelephoneNumber"": ""0922-111-222"", ""BusinessTelephoneNumber"": ""02-8765-4321"" },
  { ""DLName"": ""客戶"", ""Members"": [ ""A1"", ""A2"" ] } ]");
            var outlook = new ExportOutlook("agent");

            var list = outlook.GetOutlookContacts();

            // Missing fields come out empty, and the CR/LF pair in A1's HomeAddress is removed
            // ("台北市\r\n信義路1號" becomes "台北市信義路1號"). Each list adds '/<name>' to its members' group
            // string, and entries are separated by ';'.
            Assert.Equal(new[]
            {
                "A1|王小明|阿明|1980-05-06|0912-345-678|ming@ex.tw|台北市信義路1號||'/VIP';'/客戶'",
                "A2|陳美麗|||0922-111-222|||02-8765-4321|'/客戶'",
            }, list.Select(c => Show(c._EntyID, c._Name, c._NickName, c._Birthday, c._CellPhone, c._Mail, c._HomeAddr, c._CompanyPhone, c._Group)));
            // "無群組" leads the keys even though every contact here has a list. The lists follow in
            // the order they were met.
            Assert.Equal(new[] { "無群組", "VIP", "客戶" }, outlook.group.Keys);
        }

        [Fact]
        public void Google_ReadsGroupsAndPagedConnections()
        {
            // The group list holds a duplicate "friends" entry, a name padded with spaces and a
            // group whose formattedName is empty. This checks how each of these reaches the group
            // keys.
            SetFile("GOOGLE_PEOPLE_FILE", @"{
  ""contactGroups"": [
    { ""resourceName"": ""contactGroups/myContacts"", ""name"": ""myContacts"", ""formattedName"": ""My Contacts"" },
    { ""resourceName"": ""contactGroups/friends"", ""name"": ""friends"", ""formattedName"": ""Friends"" },
    { ""resourceName"": ""contactGroups/friends"", ""name"": ""friends"", ""formattedName"": ""Friends"" },
    { ""resourceName"": ""contactGroups/1a2b"", ""name"": "" 高爾夫球友 "", ""formattedName"": ""高爾夫球友"" },
    { ""resourceName"": ""contactGroups/x"", ""name"": ""unnamed"", ""formattedName"": """" } ],
  ""connections"": [
    { ""metadata"": { ""sources"": [ { ""id"": ""c1"" } ] }, ""names"": [ { ""displayName"": ""林大同"" } ],
      ""birthdays"": [ { ""date"": { ""year"": 1975, ""month"": 3, ""day"": 9 } } ], ""phoneNumbers"": [ { ""value"": ""+886912000111"", ""type"": ""mobile"" } ],
      ""emailAddresses"": [ { ""value"": ""datong@ex.tw"" } ],
      ""memberships"": [ { ""domainMembership"": { ""inViewerDomain"": true } },
                       { ""contactGroupMembership"": { ""contactGroupResourceName"": ""contactGroups/friends"" } },
                       { ""contactGroupMembership"": { ""contactGroupResourceName"": ""contactGroups/1a2b"" } } ] },
    { ""metadata"": { ""sources"": [ { ""id"": ""c2"" } ] }, ""names"": [ { ""displayName"": ""張志豪"" } ], ""organizations"": [ { ""name"": ""大安建設"", ""title"": ""協理"" } ],
      ""phoneNumbers"": [ { ""value"": ""0933-222-333"", ""type"": ""mobile"" }, { ""value"": ""02-2700-1234"", ""type"": ""work"" } ] },
    { ""metadata"": { ""sources"": [ { ""id"": ""c3"" } ] }, ""names"": [ { ""displayName"": ""Betty Wu"" } ], ""biographies"": [ { ""value"": ""VIP"" } ],
      ""memberships"": [ { ""contactGroupMembership"": { ""contactGroupResourceName"": ""contactGroups/myContacts"" } } ] } ] }");
            var service = new PeopleServiceService();
            var google = new ExportGoogle2020("agent");

            // Groups are loaded before any contacts, because the contacts' memberships name groups
            // only by resource name.
            google.InitGroup(service.ContactGroups.List().Execute().ContactGroups.ToList());
            var request = service.People.Connections.List("people/me");
            // Three connections at two per page give two pages. InitContact must add to what
            // earlier pages gave, since all three rows are expected.
            request.PageSize = 2;
            do
            {
                ListConnectionsResponse response = request.Execute();
                // A page may carry no Connections, so an empty list stands in for null.
                google.InitContact((response.Connections ?? new List<Person>()).ToList());
                // The last page has no NextPageToken, and that ends the loop.
                request.PageToken = response.NextPageToken;
            } while (request.PageToken != null);
            var list = google.GetContact();

            // "+886912000111" becomes "0912000111", and year, month and day become "1975-03-09".
            // The domainMembership is ignored. A "work" number goes to _CompanyPhone, and a
            // biography becomes _Remark. Group paths sit under '/My Contacts'. Membership in
            // myContacts alone gives '/My Contacts/連絡人', and no memberships gives an empty group.
            Assert.Equal(new[]
            {
                "c1|林大同|1975-03-09|0912000111|datong@ex.tw||||'/My Contacts/朋友';'/My Contacts/高爾夫球友'|",
                "c2|張志豪||0933-222-333||大安建設|協理|02-2700-1234||",
                "c3|Betty Wu|||||||'/My Contacts/連絡人'|VIP",
            }, list.Select(c => Show(c._EntyID, c._Name, c._Birthday, c._CellPhone, c._Mail, c._CompanyName, c._Titles, c._CompanyPhone, c._Group, c._Remark)));
            // The duplicate "friends" appears once. The group with an empty formattedName is
            // absent, and myContacts and friends are keyed as "連絡人" and "朋友".
            Assert.Equal(new[] { "無群組", "連絡人", "朋友", "高爾夫球友" }, google.group.Keys);
        }

        [Fact]
        public void Google_EventsTakeFirstFreeSlotsAndPersonWithoutMetadataIsDropped()
        {
            var events = new List<Event> { new Event { Date = new Date { Month = 1, Day = 2 }, Type = "partial" } };
            // Seven dated events, one more than the six slots the assertions read.
            for (int d = 1; d <= 7; d++)
                events.Add(new Event { Date = new Date { Year = 2020, Month = 1, Day = d }, Type = "e" + d });
            var google = new ExportGoogle2020("agent");

            // The first person has no Metadata. The second has an empty PersonMetadata with no
            // sources, and that is enough to be kept.
            google.InitContact(new List<Person>
            {
                new Person { Names = new List<Name> { new Name { DisplayName = "無來源" } } },
                new Person { Metadata = new PersonMetadata(), Names = new List<Name> { new Name { DisplayName = "林大同" } }, Events = events },
            });

            var c = Assert.Single(google.GetContact());
            Assert.Equal("林大同", c._Name);
            // The partial date leaves its slot free, the next event takes it, and the seventh is dropped.
            Assert.Equal(Enumerable.Range(1, 6).Select(d => new DateTime(2020, 1, d)), c.GetImportDateList);
            // Descriptions follow the same slots as the dates, so the "partial" type never
            // appears.
            Assert.Equal(Enumerable.Range(1, 6).Select(d => "e" + d), c.GetImportDescList);
        }

        [Fact]
        public void OldGoogleFeed_ConvertsContactsAndGroups()
        {
            // The old feed's JSON shape is read into GoogleGroupInfo, with text values under "$t"
            // and names such as "gd$email".
            var groups = JsonConvert.DeserializeObject<GoogleGroupInfo>(@"{ ""feed"": { ""entry"": [
  { ""id"": { ""$t"": ""groups/base/6"" }, ""title"": { ""$t"": ""System Group: My Contacts"" } },
  { ""id"": { ""$t"": ""groups/base/g1"" }, ""title"": { ""$t"": "" 高爾夫球友 "" } } ] } }");
            var contacts = JsonConvert.DeserializeObject<GoogleContactsInfo>(@"{ ""feed"": { ""openSearch$totalResults"": { ""$t"": ""2"" }, ""entry"": [
  { ""id"": { ""$t"": ""contacts/base/c1"" }, ""title"": { ""$t"": "" 王小明 "" }, ""content"": { ""$t"": ""VIP"" },
    ""gContact$nickname"": { ""$t"": ""阿明"" }, ""gContact$birthday"": { ""when"": ""1980-05-06"" },
    ""gd$organization"": [ { ""gd$orgName"": { ""$t"": ""明日保險"" }, ""gd$orgTitle"": { ""$t"": ""經理"" } } ],
    ""gd$email"": [ { ""address"": ""ming@ex.tw"" }, { ""address"": ""m2@ex.tw"" } ],
    ""gd$phoneNumber"": [ { ""$t"": ""02-2345-6789"", ""rel"": ""http://schemas.google.com/g/2005#home"" },
                         { ""$t"": ""+886912345678"", ""rel"": ""http://schemas.google.com/g/2005#mobile"" } ],
    ""gContact$event"": [ { ""rel"": ""anniversary"", ""gd$when"": { ""startTime"": ""2010-10-10"" } }, { ""label"": ""入會"", ""gd$when"": { ""startTime"": ""2015-01-02"" } } ],
    ""gContact$groupMembershipInfo"": [ { ""href"": ""groups/base/6"" }, { ""href"": ""groups/base/g1"" } ] },
  { ""id"": { ""$t"": ""contacts/base/c2"" }, ""title"": { ""$t"": """" },
    ""gd$email"": [ { ""address"": ""mei@ex.tw"" } ], ""gd$phoneNumber"": [ { ""$t"": ""0922111222"" } ],
    ""gContact$groupMembershipInfo"": [ { ""href"": ""groups/base/6"" } ] } ] } }");
            var google = new ExportGoogleNew("agent");

            // Groups again go in before any contact, and InitContact is then called once per feed
            // entry.
            google.InitGroup(groups.list);
            contacts.list.ForEach(google.InitContact);

            Assert.Equal(2, contacts.Count);
            // c1's title is trimmed. The second email goes to _Mail2, the "#home" number to
            // _HomePhone, and "+886912345678" to _CellPhone as "0912345678". Membership in
            // groups/base/6 becomes the '/My Contacts' root rather than an entry of its own. c2
            // has an empty title, so its name falls back to its email, and a number with no rel
            // counts as mobile.
            Assert.Equal(new[]
            {
                "c1|王小明|阿明|1980-05-06|明日保險|經理|ming@ex.tw|m2@ex.tw|0912345678|02-2345-6789|VIP|'/My Contacts/高爾夫球友'",
                "c2|mei@ex.tw|||||mei@ex.tw||0922111222|||'/My Contacts'",
            }, google.GetContact.Select(c => Show(c._EntyID, c._Name, c._NickName, c._Birthday, c._CompanyName, c._Titles, c._Mail, c._Mail2, c._CellPhone, c._HomePhone, c._Remark, c._Group)));
            var first = google.GetContact[0];
            // Events fill slots in order. The "anniversary" rel gives "週年紀念日", a label is used as
            // given, and an unused slot holds DateTime.MinValue with an empty description.
            Assert.Equal(new[] { new DateTime(2010, 10, 10), new DateTime(2015, 1, 2), DateTime.MinValue }, first.GetImportDateList.Take(3));
            Assert.Equal(new[] { "週年紀念日", "入會", "" }, first.GetImportDescList.Take(3));
            // "System Group: My Contacts" is keyed without its prefix, and " 高爾夫球友 " is trimmed.
            Assert.Equal(new[] { "無群組", "My Contacts", "高爾夫球友" }, google.group.Keys);
        }
    }
}
