using System;
using System.Windows.Forms;

namespace ContactsImport
{
    static class Program
    {
        /// <summary>
        /// Opens the login window, which opens the main window once the member is logged in.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormLogin());
        }
    }
}
