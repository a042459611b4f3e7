/*
 * Tests for MgrContact and MgrGroup, called in the main window's order. The filter properties are
 * set first, then ResetFilter rebuilds ContactList from the full set, which MgrContact keeps
 * apart. Selection, import status and bulk edits are keyed by each contact's _GUID and touch only
 * selected contacts. xunit builds a new instance, and so new contacts, for every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ContactsImport.cls;
using ContactsImport.Enums;
using ContactsImport.Model;
using Xunit;

namespace ContactsImport.Tests
{
    /// <summary>
    /// The group tree and the list rules, called as the main window calls them.
    /// </summary>
    public class MgrContactTests
    {
        readonly MgrContact m_Mgr = new MgrContact();
        /// <summary>
        /// 王小明 is in "客戶", has a title and an empty mail. 陳美麗 has no group and gender 2. 林志明 has a
        /// blank phone, an English name and two groups.
        /// </summary>
        readonly DetailContact m_Wang = new DetailContact { _Name = "王小明", _CellPhone = "0912", _Mail = "", _Group = "'/客戶'", _Titles = "經理" };
        readonly DetailContact m_Chen = new DetailContact { _Name = "陳美麗", _CellPhone = "0922", _Mail = "mei@x", _Gender = 2 };
        readonly DetailContact m_Lin = new DetailContact { _Name = "林志明", _CellPhone = " ", _Mail = "lin@x", _EName = "Jim", _Group = "'/朋友';'/客戶'" };

        public MgrContactTests()
        {
            // The fourth, nameless contact is added to show that ResetFilter leaves it out.
            m_Mgr.ContactList = new List<DetailContact> { m_Wang, m_Chen, m_Lin, new DetailContact() };
            m_Mgr.ResetFilter();
        }

        string[] Shown()
        {
            // The filter is applied again on each read, so ContactList holds only what the current
            // filters let through.
            m_Mgr.ResetFilter();
            return m_Mgr.ContactList.Select(x => x._Name).ToArray();
        }

        void Select(params DetailContact[] contacts)
        {
            foreach (DetailContact dc in contacts) m_Mgr.SetSelectContact(dc._GUID, true);
        }

        [Fact]
        public void GroupTreeHoldsThreeLevelsAndGivesTheCheckedGroupIds()
        {
            var groups = new List<tbgroup>
            {
                new tbgroup { GroupID = "G1", GroupName = "全部", UpperID = "root" },
                new tbgroup { GroupID = "G2", GroupName = "客戶", UpperID = "G1" },
                new tbgroup { GroupID = "G3", GroupName = "VIP", UpperID = "G2" },
                new tbgroup { GroupID = "G4", GroupName = "朋友", UpperID = "G1" },
            };
            var mgr = new MgrGroup();
            TreeNode root = mgr.GetTreeNode(groups);
            Assert.Equal("全部", root.Text);
            Assert.Equal("VIP", root.Nodes[0].Nodes[0].Text);
            root.Checked = true;
            root.Nodes[0].Nodes[0].Checked = true;
            root.Nodes[1].Checked = true;
            // The root, VIP and 朋友 are checked, but only G3 and G4 come back. The checked root's
            // G1 is not among them, and the unchecked G2 is not either.
            Assert.Equal(new[] { "G3", "G4" }, mgr.GetSelectTreeNodeTip(root));
            Assert.Empty(mgr.GetTreeNode(groups.Skip(1).ToList()).Nodes);
        }

        [Fact]
        public void ListLeavesOutNamelessContactsAndBlanksWhitespace()
        {
            Assert.Equal(new[] { "王小明", "陳美麗", "林志明" }, Shown());
            // The whitespace-only phone is stored back as "" once the list has been built.
            Assert.Equal("", m_Lin._CellPhone);
        }

        [Theory]
        [InlineData(MgrContact.Filter.name, "明", new[] { "王小明", "林志明" })]
        [InlineData(MgrContact.Filter.phone, "092", new[] { "陳美麗" })]
        [InlineData(MgrContact.Filter.mail, "@x", new[] { "陳美麗", "林志明" })]
        public void TextFilterMatchesItsField(MgrContact.Filter type, string text, string[] expected)
        {
            m_Mgr.FilterType = type;
            m_Mgr.FilterStr = text;
            Assert.Equal(expected, Shown());
        }

        /// <summary>
        /// 王小明 is selected. Value 1 keeps only him, and 3 and 5 keep the two unselected contacts.
        /// </summary>
        [Theory]
        [InlineData(0, new[] { "王小明", "陳美麗", "林志明" })]
        [InlineData(1, new[] { "王小明" })]
        [InlineData(2, new[] { "王小明", "陳美麗" })]
        [InlineData(3, new[] { "陳美麗", "林志明" })]
        [InlineData(4, new[] { "陳美麗" })]
        [InlineData(5, new[] { "陳美麗", "林志明" })]
        public void SelectFilterKeepsItsKind(int filterSelect, string[] expected)
        {
            Select(m_Wang);
            m_Mgr.FilterSelect = filterSelect;
            Assert.Equal(expected, Shown());
        }

        [Fact]
        public void StatusFilterKeepsOnlyThatImportResult()
        {
            // Only contacts passed to SetImportInit take part. Watting keeps those with no result
            // yet. 林志明 was never initialised, so it has no image.
            m_Mgr.SetImportInit(new List<DetailContact> { m_Wang, m_Chen });
            m_Mgr.SetImportResult(m_Wang._GUID, new ResultObject<ContactImportResultKind> { Data = ContactImportResultKind.Update });
            m_Mgr.FilterStatus = MgrContact.eStatus.Update;
            Assert.Equal(new[] { "王小明" }, Shown());
            m_Mgr.FilterStatus = MgrContact.eStatus.Watting;
            Assert.Equal(new[] { "陳美麗" }, Shown());
            Assert.NotNull(m_Mgr.GetImportImage(m_Wang._GUID));
            Assert.Null(m_Mgr.GetImportImage(m_Lin._GUID));
        }

        /// <summary>
        /// A contact with no group passes when "無群組" is checked. 林志明 passes through "朋友" although
        /// "客戶" is unchecked, so one checked group is enough.
        /// </summary>
        [Fact]
        public void SourceGroupKeepsContactsOfCheckedGroupsAndNoGroup()
        {
            m_Mgr.SourceGroup = new Dictionary<string, bool> { { "無群組", true }, { "客戶", false }, { "朋友", true } };
            Assert.Equal(new[] { "陳美麗", "林志明" }, Shown());
            m_Mgr.SourceGroup["無群組"] = false;
            m_Mgr.SourceGroup["客戶"] = true;
            Assert.Equal(new[] { "王小明", "林志明" }, Shown());
        }

        [Theory]
        [InlineData("姓名", new[] { "林志明", "王小明", "陳美麗" })]
        [InlineData("手機", new[] { "林志明", "王小明", "陳美麗" })]
        [InlineData("郵件", new[] { "王小明", "林志明", "陳美麗" })]
        public void HeaderSortsAscendingThenDescending(string header, string[] ascending)
        {
            // A second call with the same header reverses the order. 王小明's empty mail sorts first
            // under "郵件".
            m_Mgr.ReSortContactList(header);
            Assert.Equal(ascending, m_Mgr.ContactList.Select(x => x._Name));
            m_Mgr.ReSortContactList(header);
            Assert.Equal(Enumerable.Reverse(ascending), m_Mgr.ContactList.Select(x => x._Name));
        }

        [Fact]
        public void SortWhileFilteredKeepsTheHiddenContacts()
        {
            m_Mgr.SourceGroup = new Dictionary<string, bool> { { "無群組", true }, { "客戶", false }, { "朋友", true } };
            Assert.Equal(new[] { "陳美麗", "林志明" }, Shown());
            // Only the two shown contacts are sorted. When 客戶 is let through again, 王小明 comes back
            // in his sorted place between the other two.
            m_Mgr.ReSortContactList("姓名");
            Assert.Equal(new[] { "林志明", "陳美麗" }, m_Mgr.ContactList.Select(x => x._Name));
            m_Mgr.SourceGroup["客戶"] = true;
            Assert.Equal(new[] { "林志明", "王小明", "陳美麗" }, Shown());
        }

        [Fact]
        public void SelectionCountsEachContactOnceAndCanBeUndone()
        {
            // Selecting 王小明 twice still counts him once. IsSelect() with no argument stays true
            // while 陳美麗 is selected.
            Select(m_Wang, m_Wang, m_Chen);
            Assert.Equal(2, m_Mgr.SelectContactCount);
            m_Mgr.SetSelectContact(m_Wang._GUID, false);
            Assert.False(m_Mgr.IsSelect(m_Wang._GUID));
            Assert.True(m_Mgr.IsSelect());
        }

        [Fact]
        public void FieldsGenderAndSubscriptionGoToTheSelectedOnly()
        {
            Select(m_Wang, m_Chen);
            m_Mgr.SetDataStr("公司名稱", "明日保險");
            m_Mgr.SetDataStr("認識時間", "2020-01-02");
            // "認識時間" is parsed into _UnderTime, so text that is not a date throws FormatException.
            Assert.Throws<FormatException>(() => m_Mgr.SetDataStr("認識時間", "昨天"));
            m_Mgr.SetGender(1);
            m_Mgr.SetSubscribe(true);
            Assert.Equal(new[] { "明日保險", "明日保險", "" }, new[] { m_Wang, m_Chen, m_Lin }.Select(x => x._CompanyName));
            Assert.Equal(new DateTime(2020, 1, 2), m_Chen._UnderTime);
            Assert.Equal(new[] { 1, 2, 0 }, new[] { m_Wang, m_Chen, m_Lin }.Select(x => x._Gender));
            Assert.True(m_Chen._IsSubscribe && !m_Lin._IsSubscribe);
            m_Mgr.SetGender(0);
            Assert.Equal(0, m_Chen._Gender);
        }

        [Fact]
        public void NicknamesFillOnlyEmptyOnesOfTheSelected()
        {
            Select(m_Wang, m_Chen, m_Lin);
            // Each setter fills only empty nicknames, so the later calls skip contacts an earlier
            // one filled. The title gives "王經理", gender 2 gives "陳小姐", and the English name gives
            // "Jim".
            m_Mgr.SetNickName2Job();
            m_Mgr.SetNickName2Gender();
            m_Mgr.SetNickName2EName();
            Assert.Equal(new[] { "王經理", "陳小姐", "Jim" }, new[] { m_Wang, m_Chen, m_Lin }.Select(x => x._NickName));
            m_Mgr.SetNickNameClear();
            // After clearing, the last 2 characters of the name give "小明".
            m_Mgr.SetNickName2NameWord(2);
            Assert.Equal("小明", m_Wang._NickName);
            m_Mgr.SetNickNameClear();
            m_Mgr.SetNickName2Name();
            Assert.Equal("陳美麗", m_Chen._NickName);
        }
    }
}
