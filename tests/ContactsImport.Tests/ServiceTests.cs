/*
 * Each test starts a ContactsServer on a free loopback port, using a temp accounts file with one
 * account and two groups. ApiService then calls it over HTTP. Login results are wrapped in
 * MgrApiInfo, which exposes IsLogin, Member and MemberGroup. Import results are fed to MgrContact,
 * and Dispose stops the server after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ContactsImport.cls;
using ContactsImport.Enums;
using ContactsService;
using Xunit;

namespace ContactsImport.Tests
{
    /// <summary>
    /// The version check, the login and the import through ApiService, MgrApiInfo and MgrContact
    /// against the contacts service stand-in, started on a free port.
    /// </summary>
    public class ServiceTests : IDisposable
    {
        readonly ContactsServer m_Server;
        readonly string m_WebSite;

        public ServiceTests()
        {
            // Port 0 lets the system pick a free port. It is read and released before the server
            // opens it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string accounts = Path.GetTempFileName();
            File.WriteAllText(accounts, @"{ ""Version"": ""1.1.0"", ""Accounts"": [ { ""ID"": ""agent"", ""Password"": ""pw+/="", ""UserID"": ""U1"", ""Groups"": [
                { ""GroupID"": ""G1"", ""GroupName"": ""全部"", ""UpperID"": ""root"" }, { ""GroupID"": ""G2"", ""GroupName"": ""客戶"", ""UpperID"": ""G1"" } ] } ] }");
            m_Server = new ContactsServer(port, accounts);
            m_Server.Start();
            m_WebSite = string.Format("http://127.0.0.1:{0}/WebService/General/", port);
        }

        public void Dispose()
        {
            m_Server.Stop();
        }

        MgrApiInfo Login(string pwd)
        {
            // MgrApiInfo derives its login state and member data from LoginMsg.
            return new MgrApiInfo { LoginMsg = new ApiService(m_WebSite).Login("agent", pwd) };
        }

        [Fact]
        public void VersionCheckTellsOnlyANewerVersion()
        {
            // A version is returned only when the server's "1.1.0" is newer than the client's. An
            // equal version, or a stopped server, gives "" rather than an exception.
            Assert.Equal("1.1.0", new ApiService(m_WebSite).GetVersion("1.0.0.0"));
            Assert.Equal("", new ApiService(m_WebSite).GetVersion("1.1.0"));
            m_Server.Stop();
            Assert.Equal("", new ApiService(m_WebSite).GetVersion("1.0.0.0"));
        }

        [Fact]
        public void LoginGivesMemberAndGroupsOrTheServersMessage()
        {
            MgrApiInfo info = Login("pw+/=");
            Assert.True(info.IsLogin);
            Assert.Equal("U1", info.Member.UserID);
            var member = new MgrMember();
            member.SetContactCount(info.Member.ImportCount);
            Assert.Equal(0, member.ContactCount);
            Assert.Equal(new[] { "G1", "G2" }, info.MemberGroup.Select(x => x.GroupID));

            // Only the exact password logs in, and the failure text is the server's message.
            MgrApiInfo wrong = Login("pw");
            Assert.False(wrong.IsLogin);
            Assert.Equal("帳號或密碼錯誤", wrong.ERRORMSG);
        }

        [Fact]
        public void ImportCreatesThenUpdatesAndFailsABlankName()
        {
            MgrApiInfo info = Login("pw+/=");
            var api = new ApiService(m_WebSite);
            var mgr = new MgrContact
            {
                ContactList = new List<DetailContact>
                {
                    new DetailContact { _Name = "王小明", _CellPhone = "0912345678" },
                    new DetailContact { _Name = "陳美麗", _EntyID = "A123" },
                }
            };
            mgr.ResetFilter();
            mgr.ContactList.ForEach(x => mgr.SetSelectContact(x._GUID, true));
            var groups = new List<string> { "G2" };

            for (int round = 0; round < 2; round++)
            {
                List<DetailContact> selected = mgr.SelectContactList.ToList();
                // Counts are reset each round, so the assertions see one round's results only.
                mgr.ResetImportCount();
                mgr.SetImportInit(selected);
                // Before a result is set, the row is not coloured.
                Assert.False(mgr.IsChangeBGColor(selected[0]._GUID));
                selected.ForEach(x => mgr.SetImportResult(x._GUID, api.ImportContact(info.GUID, groups, x)));
                // The first round creates both contacts. The second round finds the same two and
                // updates them.
                Assert.Equal(round == 0 ? 2 : 0, mgr.GetImportCount(MgrContact.eStatus.Add));
                Assert.Equal(round == 0 ? 0 : 2, mgr.GetImportCount(MgrContact.eStatus.Update));
                Assert.True(mgr.IsChangeBGColor(selected[1]._GUID));
            }

            var blank = new DetailContact();
            // A nameless contact counts as an error and its row stays uncoloured. An unknown
            // session id gives Failure. The account ends with two stored contacts.
            mgr.SetImportResult(blank._GUID, api.ImportContact(info.GUID, groups, blank));
            Assert.Equal(1, mgr.GetImportCount(MgrContact.eStatus.Error));
            Assert.False(mgr.IsChangeBGColor(blank._GUID));
            Assert.Equal(ContactImportResultKind.Failure, api.ImportContact("unknown", groups, mgr.ContactList[0]).Data);
            Assert.Equal("2", Login("pw+/=").Member.ImportCount);
        }
    }
}
