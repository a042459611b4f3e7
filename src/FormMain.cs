/*
 * Drives one window. A menu item reads contacts from a chosen source through LoadContacts, which
 * resets the shared MgrContact and refills the source-group list and the grid. The filter, sort,
 * selection and batch-edit handlers then change that same MgrContact and redraw the grid from it.
 * btnImport_Click sends each selected contact to ApiService with the groups checked in the tree
 * and counts the results. Every grid row carries its contact's _GUID in a column, and handlers
 * reach the contact through that GUID, not through the row index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ContactsImport.cls;
using ContactsImport.Helper;
using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;

namespace ContactsImport
{
    /// <summary>
    /// Loads contacts from one source at a time, lets the member tidy and select them, and imports
    /// the selected ones into the groups checked in the tree.
    /// </summary>
    public partial class FormMain : Form
    {
        /// <summary>
        /// Set by the caller; the form takes the member, the member's group tree and the GUID sent
        /// with every import from it.
        /// </summary>
        readonly MgrApiInfo m_ApiInfo;
        /// <summary>
        /// Holds the loaded list, selection, filter, sort and import results; every handler works
        /// on this one instance and every redraw reads from it.
        /// </summary>
        readonly MgrContact m_Contact = new MgrContact();
        readonly MgrGroup m_Group = new MgrGroup();
        readonly MgrMember m_Member = new MgrMember();

        public FormMain(MgrApiInfo apiInfo)
        {
            InitializeComponent();
            m_ApiInfo = apiInfo;
            ImportUserInfo member = m_ApiInfo.Member;
            m_Member.UserID = member.UserID;
            m_Member.SetContactCount(member.ImportCount);
            lblMember.Text = string.Format("帳號 {0}，聯絡人 {1} 筆", m_Member.UserID, m_Member.ContactCount);
            // The whole member group tree becomes one root node, and btnImport_Click reads the
            // checked groups from tvGroup.Nodes[0].
            tvGroup.Nodes.Add(m_Group.GetTreeNode(m_ApiInfo.MemberGroup));
            tvGroup.ExpandAll();
            // Every combo box starts at index 0 because btnFilter_Click and btnSetGender_Click
            // cast SelectedIndex straight to enum or int values, and an unselected box would give
            // -1.
            cbbFilterType.SelectedIndex = 0;
            cbbFilterSelect.SelectedIndex = 0;
            cbbFilterStatus.SelectedIndex = 0;
            cbbDataKey.SelectedIndex = 0;
            cbbGender.SelectedIndex = 0;
        }

        #region 匯入來源
        /// <summary>
        /// Starts the list anew from one source's contacts, its groups and its message.
        /// </summary>
        void LoadContacts(Func<List<DetailContact>> read, Func<Dictionary<string, bool>> group = null, Func<string> message = null)
        {
            // Clear and ResetImportCount run before read, so a source that throws leaves the list
            // as Clear left it rather than keeping the previous source's contacts.
            try
            {
                m_Contact.Clear();
                m_Contact.ResetImportCount();
                List<DetailContact> contacts = read();
                // A null from read becomes an empty list, so later loops over ContactList never
                // meet null; TaiwanLifeContactXlsHelper returns null when its file is missing.
                m_Contact.ContactList = contacts ?? new List<DetailContact>();
                // Without a group callback, SourceGroup is not set here and keeps whatever Clear
                // left in it.
                if (group != null)
                    m_Contact.SourceGroup = group();
                // message runs after read, so it sees the error text the source set while reading;
                // when present it is shown instead of the empty-list notice, never together with
                // it.
                string msg = message?.Invoke();
                if (!string.IsNullOrEmpty(msg))
                    MessageBox.Show(msg);
                else if (contacts == null || contacts.Count == 0)
                    MessageBox.Show("無資料可匯入");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // These lines run after the catch as well, so a failed read still clears the group box
            // and redraws the grid; Items.Add returns the new item's index, which SetItemChecked
            // needs.
            chkSelectAll.Checked = false;
            clbSourceGroup.Items.Clear();
            foreach (var item in m_Contact.SourceGroup)
                clbSourceGroup.SetItemChecked(clbSourceGroup.Items.Add(item.Key), item.Value);
            ShowContacts();
        }

        /// <summary>
        /// Returns null unless the dialog closes with OK; the using block disposes the dialog once
        /// the file name has been read.
        /// </summary>
        string OpenFile(string filter)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = filter })
            {
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
            }
        }

        private void mnuExcel_Click(object sender, EventArgs e)
        {
            string path = OpenFile("Excel|*.xls;*.xlsx");
            if (path == null) return;
            ExportExcel excel = new ExportExcel(m_Member.UserID, path);
            // IsInitFile is "" for a readable workbook with distinct headers and otherwise the
            // text to show, such as the repeated-column message, so the mapping dialog opens only
            // for a usable file.
            string msg = excel.IsInitFile;
            if (msg != "")
            {
                MessageBox.Show(msg);
                return;
            }
            using (FormExcelColumn form = new FormExcelColumn(excel))
            {
                // The reading sits inside the lambda so that LoadContacts catches its exceptions;
                // form.Columns is the dialog's map from box name to column.
                if (form.ShowDialog(this) == DialogResult.OK)
                    LoadContacts(() => excel.GetContactList(form.Columns));
            }
        }

        private void mnuICloud_Click(object sender, EventArgs e)
        {
            string path = OpenFile("vCard|*.vcf");
            if (path == null) return;
            ExportICloud icloud = new ExportICloud(m_Member.UserID, path);
            // GetContacts is a property, read inside the lambda so that parsing happens under
            // LoadContacts' try block.
            LoadContacts(() => icloud.GetContacts, null, () => icloud.ErrorMessage);
        }

        private void mnuOutlook_Click(object sender, EventArgs e)
        {
            ExportOutlook outlook = new ExportOutlook(m_Member.UserID);
            // The group and message lambdas run only after GetOutlookContacts returns, so they
            // report what that call filled in.
            LoadContacts(outlook.GetOutlookContacts, () => outlook.group, () => outlook.ErrorMessage);
        }

        private void mnuGoogle_Click(object sender, EventArgs e)
        {
            ExportGoogle2020 google = new ExportGoogle2020(m_Member.UserID);
            LoadContacts(() =>
            {
                PeopleServiceService service = new PeopleServiceService();
                // The groups are handed over before any contact page. Every page goes to
                // InitContact, and GetContact builds the list once, after the last page.
                google.InitGroup(service.ContactGroups.List().Execute().ContactGroups.ToList());
                var request = service.People.Connections.List("people/me");
                // PersonFields names the person fields each page must carry; PageSize asks for 100
                // people per page.
                request.PersonFields = "metadata,names,nicknames,birthdays,events,organizations,emailAddresses,phoneNumbers,addresses,urls,memberships,biographies";
                request.PageSize = 100;
                // Each response's NextPageToken becomes the next request's PageToken, and a null
                // token on the last page ends the loop. With 250 connections and pages of 100,
                // there are three calls, and the third returns no token.
                do
                {
                    ListConnectionsResponse response = request.Execute();
                    // A page can come back with Connections null, which is treated as an empty
                    // page.
                    google.InitContact((response.Connections ?? new List<Person>()).ToList());
                    request.PageToken = response.NextPageToken;
                } while (request.PageToken != null);
                return google.GetContact();
            }, () => google.group, () => google.ErrorMSG);
        }

        private void mnuChinaLife_Click(object sender, EventArgs e)
        {
            string path = OpenFile("Access|*.mdb");
            if (path == null) return;
            ExportChinaLife chinaLife = new ExportChinaLife(m_Member.UserID);
            LoadContacts(() => chinaLife.GetChinalifeContacts(path), null, () => chinaLife.ErrorMessage);
        }

        private void mnuMli_Click(object sender, EventArgs e)
        {
            string path = OpenFile("Access|*.mdb");
            if (path == null) return;
            ExportMli mli = new ExportMli(m_Member.UserID);
            LoadContacts(() => mli.GetMliContacts(path), null, () => mli.ErrorMessage);
        }

        private void mnuNanshan_Click(object sender, EventArgs e)
        {
            string path = OpenFile("Text|*.txt|All|*.*");
            // There is no message callback, so only an exception or an empty result is reported.
            if (path != null) LoadContacts(() => new ExportNanshan(m_Member.UserID, path).GetContacts);
        }

        private void mnuSyralor_Click(object sender, EventArgs e)
        {
            string path = OpenFile("Excel|*.xls;*.xlsx");
            if (path == null) return;
            ExportSyralor201809 syralor = new ExportSyralor201809(m_Member.UserID);
            LoadContacts(() => syralor.GetSyralorContacts(path), null, () => syralor.ErrorMessage);
        }

        private void mnuTaiwanLife_Click(object sender, EventArgs e)
        {
            string path = OpenFile("Excel|*.xlsx");
            // A missing file makes GetContactImport return null, which LoadContacts reports with
            // the empty-list notice.
            if (path != null) LoadContacts(() => TaiwanLifeContactXlsHelper.GetContactImport(m_Member.UserID, path));
        }
        #endregion

        #region 清單
        /// <summary>
        /// ShowContacts goes through ResetFilter before drawing and is used after loading and
        /// filtering. Sorting, selection and batch edits call ShowRows directly and leave the
        /// filter state as it is.
        /// </summary>
        void ShowContacts()
        {
            m_Contact.ResetFilter();
            ShowRows();
        }

        void ShowRows()
        {
            dgvContact.Rows.Clear();
            foreach (DetailContact dc in m_Contact.ContactList)
            {
                // The values must follow the grid's column order, with the GUID last in colGUID; a
                // contact with no import image yet shows the _null image.
                int i = dgvContact.Rows.Add(m_Contact.IsSelect(dc._GUID), m_Contact.GetImportImage(dc._GUID) ?? Properties.Resources._null, dc._Name, dc._NickName, dc._CellPhone, dc._Mail, dc._Birthday, dc._GUID);
                if (m_Contact.IsChangeBGColor(dc._GUID))
                    dgvContact.Rows[i].DefaultCellStyle.BackColor = Color.LightGreen;
            }
            lblSelectCount.Text = string.Format("已選取 {0} 筆", m_Contact.SelectContactCount);
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            // Each combo index is cast to an enum, so the items of cbbFilterType and
            // cbbFilterStatus must stay in the order of MgrContact.Filter and MgrContact.eStatus.
            m_Contact.FilterType = (MgrContact.Filter)cbbFilterType.SelectedIndex;
            m_Contact.FilterStr = txtFilter.Text;
            m_Contact.FilterSelect = cbbFilterSelect.SelectedIndex;
            m_Contact.FilterStatus = (MgrContact.eStatus)cbbFilterStatus.SelectedIndex;
            // Check states are written back into SourceGroup by item text, which is the dictionary
            // key LoadContacts added.
            for (int i = 0; i < clbSourceGroup.Items.Count; i++)
                m_Contact.SourceGroup[(string)clbSourceGroup.Items[i]] = clbSourceGroup.GetItemChecked(i);
            ShowContacts();
        }

        private void dgvContact_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Sorting goes by the clicked column's header text, so renaming a header changes the
            // key ReSortContactList receives.
            m_Contact.ReSortContactList(dgvContact.Columns[e.ColumnIndex].HeaderText);
            ShowRows();
        }

        private void dgvContact_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A header click comes with RowIndex -1, and only the select column toggles.
            if (e.RowIndex < 0 || e.ColumnIndex != colSelect.Index) return;
            // The GUID is read from the row because every redraw rebuilds all rows, and a row
            // index stays tied to the grid only until then.
            string guid = (string)dgvContact.Rows[e.RowIndex].Cells[colGUID.Index].Value;
            m_Contact.SetSelectContact(guid, !m_Contact.IsSelect(guid));
            ShowRows();
        }

        private void chkSelectAll_Click(object sender, EventArgs e)
        {
            foreach (DetailContact dc in m_Contact.ContactList)
                m_Contact.SetSelectContact(dc._GUID, chkSelectAll.Checked);
            ShowRows();
        }
        #endregion

        #region 批次設定
        private void btnSetData_Click(object sender, EventArgs e)
        {
            try
            {
                // Only a FormatException is caught, and its message speaks of the date field;
                // other exceptions leave the handler. The grid is redrawn either way.
                m_Contact.SetDataStr(cbbDataKey.Text, txtDataValue.Text);
            }
            catch (FormatException)
            {
                MessageBox.Show("認識時間不是日期，請重新輸入");
            }
            ShowRows();
        }

        private void btnSetGender_Click(object sender, EventArgs e)
        {
            m_Contact.SetGender(cbbGender.SelectedIndex);
            ShowRows();
        }

        private void btnSetSubscribe_Click(object sender, EventArgs e)
        {
            // There is no redraw because the subscription flag has no grid column.
            m_Contact.SetSubscribe(chkSubscribe.Checked);
        }

        /// <summary>
        /// One handler serves all six nickname buttons: sender picks the action, and nudWord's
        /// decimal value is cut to an int for the word count.
        /// </summary>
        private void btnNickName_Click(object sender, EventArgs e)
        {
            if (sender == btnNickName2Name) m_Contact.SetNickName2Name();
            if (sender == btnNickName2EName) m_Contact.SetNickName2EName();
            if (sender == btnNickName2NameWord) m_Contact.SetNickName2NameWord((int)nudWord.Value);
            if (sender == btnNickName2Gender) m_Contact.SetNickName2Gender();
            if (sender == btnNickName2Job) m_Contact.SetNickName2Job();
            if (sender == btnNickNameClear) m_Contact.SetNickNameClear();
            ShowRows();
        }
        #endregion

        private void btnImport_Click(object sender, EventArgs e)
        {
            // Group tips are collected from the checked nodes under the single root the
            // constructor added.
            List<string> groups = m_Group.GetSelectTreeNodeTip(tvGroup.Nodes[0]);
            // ToList fixes the set of contacts to send before any result is recorded.
            List<DetailContact> contacts = m_Contact.SelectContactList.ToList();
            ApiService service = new ApiService();
            // Counts are reset and the chosen contacts marked before the first call, so the
            // summary covers only this run. Each contact is sent in its own synchronous call, with
            // the member's GUID and the same group list.
            m_Contact.ResetImportCount();
            m_Contact.SetImportInit(contacts);
            foreach (DetailContact dc in contacts)
                m_Contact.SetImportResult(dc._GUID, service.ImportContact(m_ApiInfo.GUID, groups, dc));
            ShowRows();
            // The three counts come from the statuses that SetImportResult recorded.
            MessageBox.Show(string.Format("新增 {0} 筆，更新 {1} 筆，失敗 {2} 筆",
                m_Contact.GetImportCount(MgrContact.eStatus.Add), m_Contact.GetImportCount(MgrContact.eStatus.Update), m_Contact.GetImportCount(MgrContact.eStatus.Error)));
        }
    }
}
