/*
 * Runs the login dialog. On load it passes the running version to ApiService.GetVersion and shows
 * an update notice when the reply is non-empty. On login it wraps ApiService.Login's reply in
 * MgrApiInfo and reports ERRORMSG, or a connection fallback, when IsLogin is false. Otherwise it
 * opens FormMain.
 */
using System;
using System.Windows.Forms;
using ContactsImport.cls;

namespace ContactsImport
{
    public partial class FormLogin : Form
    {
        public FormLogin()
        {
            InitializeComponent();
        }

        private void FormLogin_Load(object sender, EventArgs e)
        {
            string version = new ApiService().GetVersion(Application.ProductVersion);
            if (!string.IsNullOrEmpty(version))
            {
                MessageBox.Show(string.Format("已有新版本 {0}，請更新程式", version), "版本更新");
            }
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            MgrApiInfo info = new MgrApiInfo { LoginMsg = new ApiService().Login(txtID.Text, txtPwd.Text) };
            if (!info.IsLogin)
            {
                MessageBox.Show(info.ERRORMSG != "" ? info.ERRORMSG : "無法連線，請稍後再試", "登入");
                return;
            }
            Hide();
            using (FormMain main = new FormMain(info))
            {
                main.ShowDialog();
            }
            // Reached only after FormMain closes, so the hidden login form ends with it.
            Close();
        }
    }
}
