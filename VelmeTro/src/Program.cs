using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using VelmeTro.Control;
using VelmeTro.DAO.ADONET;

[assembly: InternalsVisibleTo("VelmeTro.Tests")]

namespace VelmeTro
{
    static class Program
    {
        /// <summary>
        /// The main window; null until a login opens it.
        /// </summary>
        public static FrmMainScreen MainForm;

        /// <summary>
        /// Puts a pending store update in place, makes the store on first run, then shows the
        /// login, which opens the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            DbAccess.Default.CheckUpdatedVersion();
            DbAccess.Default.CheckAndCreateDatabase();
            LoginControler.Default.ShowLoginDlg();
        }
    }
}
