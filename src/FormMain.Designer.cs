namespace ContactsImport
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.menuMain = new System.Windows.Forms.MenuStrip();
            this.mnuSource = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuICloud = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOutlook = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuGoogle = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuChinaLife = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMli = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNanshan = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSyralor = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTaiwanLife = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.lblMember = new System.Windows.Forms.Label();
            this.tvGroup = new System.Windows.Forms.TreeView();
            this.pnlFilter = new System.Windows.Forms.FlowLayoutPanel();
            this.cbbFilterType = new System.Windows.Forms.ComboBox();
            this.txtFilter = new System.Windows.Forms.TextBox();
            this.cbbFilterSelect = new System.Windows.Forms.ComboBox();
            this.cbbFilterStatus = new System.Windows.Forms.ComboBox();
            this.clbSourceGroup = new System.Windows.Forms.CheckedListBox();
            this.btnFilter = new System.Windows.Forms.Button();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.lblSelectCount = new System.Windows.Forms.Label();
            this.pnlActions = new System.Windows.Forms.FlowLayoutPanel();
            this.cbbDataKey = new System.Windows.Forms.ComboBox();
            this.txtDataValue = new System.Windows.Forms.TextBox();
            this.btnSetData = new System.Windows.Forms.Button();
            this.cbbGender = new System.Windows.Forms.ComboBox();
            this.btnSetGender = new System.Windows.Forms.Button();
            this.chkSubscribe = new System.Windows.Forms.CheckBox();
            this.btnSetSubscribe = new System.Windows.Forms.Button();
            this.btnNickName2Name = new System.Windows.Forms.Button();
            this.btnNickName2EName = new System.Windows.Forms.Button();
            this.nudWord = new System.Windows.Forms.NumericUpDown();
            this.btnNickName2NameWord = new System.Windows.Forms.Button();
            this.btnNickName2Gender = new System.Windows.Forms.Button();
            this.btnNickName2Job = new System.Windows.Forms.Button();
            this.btnNickNameClear = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.dgvContact = new System.Windows.Forms.DataGridView();
            this.colSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNickName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCellPhone = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBirthday = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colGUID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SuspendLayout();
            // 
            // menuMain
            // 
            this.menuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuSource });
            // 
            // mnuSource
            // 
            this.mnuSource.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuExcel, this.mnuICloud, this.mnuOutlook, this.mnuGoogle, this.mnuChinaLife, this.mnuMli, this.mnuNanshan, this.mnuSyralor, this.mnuTaiwanLife });
            this.mnuSource.Text = "匯入來源";
            // 
            // mnuExcel
            // 
            this.mnuExcel.Text = "Excel";
            this.mnuExcel.Click += new System.EventHandler(this.mnuExcel_Click);
            // 
            // mnuICloud
            // 
            this.mnuICloud.Text = "iCloud vCard";
            this.mnuICloud.Click += new System.EventHandler(this.mnuICloud_Click);
            // 
            // mnuOutlook
            // 
            this.mnuOutlook.Text = "Outlook";
            this.mnuOutlook.Click += new System.EventHandler(this.mnuOutlook_Click);
            // 
            // mnuGoogle
            // 
            this.mnuGoogle.Text = "Google";
            this.mnuGoogle.Click += new System.EventHandler(this.mnuGoogle_Click);
            // 
            // mnuChinaLife
            // 
            this.mnuChinaLife.Text = "中國人壽";
            this.mnuChinaLife.Click += new System.EventHandler(this.mnuChinaLife_Click);
            // 
            // mnuMli
            // 
            this.mnuMli.Text = "三商美邦";
            this.mnuMli.Click += new System.EventHandler(this.mnuMli_Click);
            // 
            // mnuNanshan
            // 
            this.mnuNanshan.Text = "南山人壽";
            this.mnuNanshan.Click += new System.EventHandler(this.mnuNanshan_Click);
            // 
            // mnuSyralor
            // 
            this.mnuSyralor.Text = "保險通訊錄";
            this.mnuSyralor.Click += new System.EventHandler(this.mnuSyralor_Click);
            // 
            // mnuTaiwanLife
            // 
            this.mnuTaiwanLife.Text = "台灣人壽";
            this.mnuTaiwanLife.Click += new System.EventHandler(this.mnuTaiwanLife_Click);
            // 
            // pnlLeft
            // 
            this.pnlLeft.Controls.Add(this.tvGroup);
            this.pnlLeft.Controls.Add(this.lblMember);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Width = 220;
            // 
            // lblMember
            // 
            this.lblMember.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMember.Height = 40;
            // 
            // tvGroup
            // 
            this.tvGroup.CheckBoxes = true;
            this.tvGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // pnlFilter
            // 
            this.pnlFilter.AutoSize = true;
            this.pnlFilter.Controls.Add(this.cbbFilterType);
            this.pnlFilter.Controls.Add(this.txtFilter);
            this.pnlFilter.Controls.Add(this.cbbFilterSelect);
            this.pnlFilter.Controls.Add(this.cbbFilterStatus);
            this.pnlFilter.Controls.Add(this.clbSourceGroup);
            this.pnlFilter.Controls.Add(this.btnFilter);
            this.pnlFilter.Controls.Add(this.chkSelectAll);
            this.pnlFilter.Controls.Add(this.lblSelectCount);
            this.pnlFilter.Dock = System.Windows.Forms.DockStyle.Top;
            // 
            // cbbFilterType
            // 
            this.cbbFilterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbFilterType.Items.AddRange(new object[] { "姓名", "手機", "郵件" });
            // 
            // txtFilter
            // 
            // 
            // cbbFilterSelect
            // 
            this.cbbFilterSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbFilterSelect.Items.AddRange(new object[] { "全部", "已選取", "有手機", "有郵件", "有手機與郵件", "未選取" });
            // 
            // cbbFilterStatus
            // 
            this.cbbFilterStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbFilterStatus.Items.AddRange(new object[] { "全部狀態", "失敗", "新增", "更新", "等待" });
            // 
            // clbSourceGroup
            // 
            this.clbSourceGroup.CheckOnClick = true;
            this.clbSourceGroup.Size = new System.Drawing.Size(160, 64);
            // 
            // btnFilter
            // 
            this.btnFilter.AutoSize = true;
            this.btnFilter.Text = "篩選";
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.Text = "全選";
            this.chkSelectAll.Click += new System.EventHandler(this.chkSelectAll_Click);
            // 
            // lblSelectCount
            // 
            this.lblSelectCount.AutoSize = true;
            this.lblSelectCount.Text = "已選取 0 筆";
            // 
            // pnlActions
            // 
            this.pnlActions.AutoSize = true;
            this.pnlActions.Controls.Add(this.cbbDataKey);
            this.pnlActions.Controls.Add(this.txtDataValue);
            this.pnlActions.Controls.Add(this.btnSetData);
            this.pnlActions.Controls.Add(this.cbbGender);
            this.pnlActions.Controls.Add(this.btnSetGender);
            this.pnlActions.Controls.Add(this.chkSubscribe);
            this.pnlActions.Controls.Add(this.btnSetSubscribe);
            this.pnlActions.Controls.Add(this.btnNickName2Name);
            this.pnlActions.Controls.Add(this.btnNickName2EName);
            this.pnlActions.Controls.Add(this.nudWord);
            this.pnlActions.Controls.Add(this.btnNickName2NameWord);
            this.pnlActions.Controls.Add(this.btnNickName2Gender);
            this.pnlActions.Controls.Add(this.btnNickName2Job);
            this.pnlActions.Controls.Add(this.btnNickNameClear);
            this.pnlActions.Controls.Add(this.btnImport);
            this.pnlActions.Dock = System.Windows.Forms.DockStyle.Bottom;
            // 
            // cbbDataKey
            // 
            this.cbbDataKey.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbDataKey.Items.AddRange(new object[] { "認識場合", "認識時間", "公司職稱", "公司名稱", "公司地址", "公司電話", "公司傳真" });
            // 
            // txtDataValue
            // 
            // 
            // btnSetData
            // 
            this.btnSetData.AutoSize = true;
            this.btnSetData.Text = "設定欄位";
            this.btnSetData.Click += new System.EventHandler(this.btnSetData_Click);
            // 
            // cbbGender
            // 
            this.cbbGender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbGender.Items.AddRange(new object[] { "不設定", "男", "女" });
            // 
            // btnSetGender
            // 
            this.btnSetGender.AutoSize = true;
            this.btnSetGender.Text = "設定性別";
            this.btnSetGender.Click += new System.EventHandler(this.btnSetGender_Click);
            // 
            // chkSubscribe
            // 
            this.chkSubscribe.AutoSize = true;
            this.chkSubscribe.Text = "訂閱";
            // 
            // btnSetSubscribe
            // 
            this.btnSetSubscribe.AutoSize = true;
            this.btnSetSubscribe.Text = "設定訂閱";
            this.btnSetSubscribe.Click += new System.EventHandler(this.btnSetSubscribe_Click);
            // 
            // btnNickName2Name
            // 
            this.btnNickName2Name.AutoSize = true;
            this.btnNickName2Name.Text = "暱稱=姓名";
            this.btnNickName2Name.Click += new System.EventHandler(this.btnNickName_Click);
            // 
            // btnNickName2EName
            // 
            this.btnNickName2EName.AutoSize = true;
            this.btnNickName2EName.Text = "暱稱=英文名";
            this.btnNickName2EName.Click += new System.EventHandler(this.btnNickName_Click);
            // 
            // nudWord
            // 
            this.nudWord.Minimum = 1;
            this.nudWord.Maximum = 4;
            this.nudWord.Value = 2;
            this.nudWord.Width = 40;
            // 
            // btnNickName2NameWord
            // 
            this.btnNickName2NameWord.AutoSize = true;
            this.btnNickName2NameWord.Text = "暱稱=名字末字";
            this.btnNickName2NameWord.Click += new System.EventHandler(this.btnNickName_Click);
            // 
            // btnNickName2Gender
            // 
            this.btnNickName2Gender.AutoSize = true;
            this.btnNickName2Gender.Text = "暱稱=姓+先生/小姐";
            this.btnNickName2Gender.Click += new System.EventHandler(this.btnNickName_Click);
            // 
            // btnNickName2Job
            // 
            this.btnNickName2Job.AutoSize = true;
            this.btnNickName2Job.Text = "暱稱=姓+職稱";
            this.btnNickName2Job.Click += new System.EventHandler(this.btnNickName_Click);
            // 
            // btnNickNameClear
            // 
            this.btnNickNameClear.AutoSize = true;
            this.btnNickNameClear.Text = "清除暱稱";
            this.btnNickNameClear.Click += new System.EventHandler(this.btnNickName_Click);
            // 
            // btnImport
            // 
            this.btnImport.AutoSize = true;
            this.btnImport.Text = "匯入選取的聯絡人";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // dgvContact
            // 
            this.dgvContact.AllowUserToAddRows = false;
            this.dgvContact.AllowUserToDeleteRows = false;
            this.dgvContact.RowHeadersVisible = false;
            this.dgvContact.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvContact.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colSelect, this.colImage, this.colName, this.colNickName, this.colCellPhone, this.colMail, this.colBirthday, this.colGUID });
            this.dgvContact.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvContact.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvContact_CellContentClick);
            this.dgvContact.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvContact_ColumnHeaderMouseClick);
            // 
            // colSelect
            // 
            this.colSelect.HeaderText = "";
            this.colSelect.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // colImage
            // 
            this.colImage.HeaderText = "狀態";
            this.colImage.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.colImage.ReadOnly = true;
            // 
            // colName
            // 
            this.colName.HeaderText = "姓名";
            this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.colName.ReadOnly = true;
            // 
            // colNickName
            // 
            this.colNickName.HeaderText = "暱稱";
            this.colNickName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.colNickName.ReadOnly = true;
            // 
            // colCellPhone
            // 
            this.colCellPhone.HeaderText = "手機";
            this.colCellPhone.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.colCellPhone.ReadOnly = true;
            // 
            // colMail
            // 
            this.colMail.HeaderText = "郵件";
            this.colMail.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.colMail.ReadOnly = true;
            // 
            // colBirthday
            // 
            this.colBirthday.HeaderText = "生日";
            this.colBirthday.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.colBirthday.ReadOnly = true;
            // 
            // colGUID
            // 
            this.colGUID.HeaderText = "GUID";
            this.colGUID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.colGUID.ReadOnly = true;
            this.colGUID.Visible = false;
            // 
            // FormMain
            // 
            this.ClientSize = new System.Drawing.Size(1100, 700);
            this.Controls.Add(this.dgvContact);
            this.Controls.Add(this.pnlFilter);
            this.Controls.Add(this.pnlActions);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.menuMain);
            this.MainMenuStrip = this.menuMain;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "聯絡人匯入";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuSource;
        private System.Windows.Forms.ToolStripMenuItem mnuExcel;
        private System.Windows.Forms.ToolStripMenuItem mnuICloud;
        private System.Windows.Forms.ToolStripMenuItem mnuOutlook;
        private System.Windows.Forms.ToolStripMenuItem mnuGoogle;
        private System.Windows.Forms.ToolStripMenuItem mnuChinaLife;
        private System.Windows.Forms.ToolStripMenuItem mnuMli;
        private System.Windows.Forms.ToolStripMenuItem mnuNanshan;
        private System.Windows.Forms.ToolStripMenuItem mnuSyralor;
        private System.Windows.Forms.ToolStripMenuItem mnuTaiwanLife;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.Label lblMember;
        private System.Windows.Forms.TreeView tvGroup;
        private System.Windows.Forms.FlowLayoutPanel pnlFilter;
        private System.Windows.Forms.ComboBox cbbFilterType;
        private System.Windows.Forms.TextBox txtFilter;
        private System.Windows.Forms.ComboBox cbbFilterSelect;
        private System.Windows.Forms.ComboBox cbbFilterStatus;
        private System.Windows.Forms.CheckedListBox clbSourceGroup;
        private System.Windows.Forms.Button btnFilter;
        private System.Windows.Forms.CheckBox chkSelectAll;
        private System.Windows.Forms.Label lblSelectCount;
        private System.Windows.Forms.FlowLayoutPanel pnlActions;
        private System.Windows.Forms.ComboBox cbbDataKey;
        private System.Windows.Forms.TextBox txtDataValue;
        private System.Windows.Forms.Button btnSetData;
        private System.Windows.Forms.ComboBox cbbGender;
        private System.Windows.Forms.Button btnSetGender;
        private System.Windows.Forms.CheckBox chkSubscribe;
        private System.Windows.Forms.Button btnSetSubscribe;
        private System.Windows.Forms.Button btnNickName2Name;
        private System.Windows.Forms.Button btnNickName2EName;
        private System.Windows.Forms.NumericUpDown nudWord;
        private System.Windows.Forms.Button btnNickName2NameWord;
        private System.Windows.Forms.Button btnNickName2Gender;
        private System.Windows.Forms.Button btnNickName2Job;
        private System.Windows.Forms.Button btnNickNameClear;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.DataGridView dgvContact;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colSelect;
        private System.Windows.Forms.DataGridViewImageColumn colImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNickName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCellPhone;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMail;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBirthday;
        private System.Windows.Forms.DataGridViewTextBoxColumn colGUID;
    }
}
