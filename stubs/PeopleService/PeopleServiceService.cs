// Stand-in for Google.Apis.PeopleService.v1: the package is not served here, and Google's server
// and sign-in are not rebuilt. It holds only the calls the program makes, and answers them from
// the JSON file that GOOGLE_PEOPLE_FILE names, in the People API's own shape:
//   { "contactGroups": [ { "resourceName": ..., "name": ..., "formattedName": ... } ],
//     "connections": [ { "resourceName": ..., "names": [ { "displayName": ... } ], ... } ] }
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.Apis.PeopleService.v1.Data;
using Newtonsoft.Json.Linq;

namespace Google.Apis.PeopleService.v1
{
    public class PeopleServiceService
    {
        public PeopleServiceService()
        {
            // Reading the file here means an unset GOOGLE_PEOPLE_FILE makes the constructor itself
            // throw, whereas the real service does no I/O until a request executes.
            JObject data = JObject.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("GOOGLE_PEOPLE_FILE")));
            ContactGroups = new ContactGroupsResource(data["contactGroups"]?.ToObject<List<ContactGroup>>() ?? new List<ContactGroup>());
            People = new PeopleResource(data["connections"]?.ToObject<List<Person>>() ?? new List<Person>());
        }

        public ContactGroupsResource ContactGroups { get; }
        public PeopleResource People { get; }
    }

    public class ContactGroupsResource
    {
        readonly List<ContactGroup> m_groups;

        internal ContactGroupsResource(List<ContactGroup> groups) { m_groups = groups; }

        public ListRequest List() { return new ListRequest(m_groups); }

        public class ListRequest
        {
            readonly List<ContactGroup> m_groups;

            internal ListRequest(List<ContactGroup> groups) { m_groups = groups; }

            public ListContactGroupsResponse Execute()
            {
                // All groups come back in one response with no page token, whereas the real
                // response can be paged and carries a NextPageToken.
                return new ListContactGroupsResponse { ContactGroups = m_groups };
            }
        }
    }

    public class PeopleResource
    {
        internal PeopleResource(List<Person> people) { Connections = new ConnectionsResource(people); }

        public ConnectionsResource Connections { get; }

        public class ConnectionsResource
        {
            readonly List<Person> m_people;

            internal ConnectionsResource(List<Person> people) { m_people = people; }

            /// <summary>
            /// Only "people/me", the signed-in user, has connections.
            /// </summary>
            public ListRequest List(string resourceName)
            {
                return new ListRequest(resourceName == "people/me" ? m_people : new List<Person>());
            }

            public class ListRequest
            {
                readonly List<Person> m_people;

                internal ListRequest(List<Person> people) { m_people = people; }

                /// <summary>
                /// PersonFields is ignored here and every stored field is returned, whereas the
                /// real API requires this mask and returns only the fields it names.
                /// </summary>
                public string PersonFields { get; set; }
                public int? PageSize { get; set; }
                /// <summary>
                /// The NextPageToken of the page before: here, the index of the page's first person.
                /// </summary>
                public string PageToken { get; set; }

                public ListConnectionsResponse Execute()
                {
                    int start = string.IsNullOrEmpty(PageToken) ? 0 : int.Parse(PageToken);
                    int size = PageSize ?? 100;
                    // Connections is an empty list here, never null, even on a page with no
                    // people, whereas the real client leaves it null when the field is absent.
                    return new ListConnectionsResponse
                    {
                        Connections = m_people.Skip(start).Take(size).ToList(),
                        NextPageToken = start + size < m_people.Count ? (start + size).ToString() : null,
                    };
                }
            }
        }
    }
}

namespace Google.Apis.PeopleService.v1.Data
{
    public class ListContactGroupsResponse
    {
        public IList<ContactGroup> ContactGroups { get; set; }
    }

    public class ListConnectionsResponse
    {
        public IList<Person> Connections { get; set; }
        public string NextPageToken { get; set; }
    }

    public class ContactGroup
    {
        public string ResourceName { get; set; }
        public string Name { get; set; }
        public string FormattedName { get; set; }
    }

    public class Person
    {
        public PersonMetadata Metadata { get; set; }
        public IList<Name> Names { get; set; }
        public IList<Nickname> Nicknames { get; set; }
        public IList<Birthday> Birthdays { get; set; }
        public IList<Event> Events { get; set; }
        public IList<Organization> Organizations { get; set; }
        public IList<EmailAddress> EmailAddresses { get; set; }
        public IList<PhoneNumber> PhoneNumbers { get; set; }
        public IList<Address> Addresses { get; set; }
        public IList<Url> Urls { get; set; }
        public IList<Membership> Memberships { get; set; }
        public IList<Biography> Biographies { get; set; }
    }

    public class PersonMetadata { public IList<Source> Sources { get; set; } }
    public class Source { public string Id { get; set; } }
    public class Name { public string DisplayName { get; set; } }
    public class Nickname { public string Value { get; set; } }
    public class Date { public int? Year { get; set; } public int? Month { get; set; } public int? Day { get; set; } }
    public class Birthday { public Date Date { get; set; } public string Text { get; set; } }
    public class Event { public Date Date { get; set; } public string Type { get; set; } }
    public class Organization { public string Name { get; set; } public string Title { get; set; } public string Department { get; set; } }
    public class EmailAddress { public string Value { get; set; } }
    public class PhoneNumber { public string Value { get; set; } public string Type { get; set; } }
    public class Address { public string FormattedValue { get; set; } public string Type { get; set; } }
    public class Url { public string Value { get; set; } public string Type { get; set; } }
    public class Membership { public string ETag { get; set; } public ContactGroupMembership ContactGroupMembership { get; set; } }
    public class ContactGroupMembership { public string ContactGroupResourceName { get; set; } }
    public class Biography { public string Value { get; set; } }
}
