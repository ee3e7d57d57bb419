/*
 * Locks the application on idle: it shows a master-password unlock dialog over the main form and
 * keeps asking until the password is accepted or the dialog is cancelled. ApplicationIdle resets
 * the main form's idle time, builds an UnLockDlg, and guards the prompt with the shared
 * Utils.LockEnabledShow flag, so a second idle event cannot open another prompt while one is
 * running. Each entered password goes to DbAccess.Default.Login and is then cleared from the
 * dialog; a rejected one sets a localized failure message and reopens the dialog. The two branches
 * differ in where the dialog sits: centered on screen with the main form's window state, or placed
 * by hand over the centre of the main form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VelmeTro.DAO.ADONET;
using VelmeTro.Framework;
using VelmeTro.Framework.Ultility;
using VelmeTro.UI;

namespace VelmeTro.Control
{
    public class AuthenticateControler
    {
        /// <summary>
        /// Takes (object, EventArgs), so it can be attached directly as an idle event handler.
        /// </summary>
        public static void ApplicationIdle(Object sender, EventArgs e)
        {
            // A new local each call, so the null checks below always pass and a fresh dialog is
            // built every time; it is disposed before the call returns.
            UnLockDlg dlg = null;

            if (Program.MainForm.CheckWindowState)
            {
                Program.MainForm.SetIdleTime();

                if (dlg == null)
                {
                    dlg = new UnLockDlg();
                    dlg.DialogTitle = "Enter master password to unlock VelmeTro";
                    dlg.DialogLoginButtonText = "Unlock";
                    dlg.DialogCancelButtonText = "Exit";
                    if (Program.MainForm != null)
                    {
                        dlg.StartPosition = FormStartPosition.CenterScreen;
                        dlg.WindowState = Program.MainForm.WindowState;
                    }
                }

                if (!Framework.Ultility.Utils.LockEnabledShow)
                {
                    Framework.Ultility.Utils.LockEnabledShow = true;
                    // This blocks until the dialog closes; the flag stays true until the retries
                    // end so re-entrant idle events skip the dialog.
                    DialogResult dialogResult = dlg.ShowDialog(Program.MainForm);
                    bool check = false;
                    while (!check)
                    {
                        // Both windows are set to Normal on every pass, so a retry is never shown
                        // minimized along with the main form.
                        dlg.WindowState = Program.MainForm.WindowState = FormWindowState.Normal;
                        if (dialogResult == DialogResult.Cancel)
                        {
                            // Cancel ends the retries at once; dlg.Exit() is called, and the
                            // result stays Cancel, so the check after the loop is skipped.
                            dlg.Exit();
                            break;
                        }
                        // Login returns whether the password is accepted; the password field is
                        // wiped straight after, whatever the outcome.
                        check = DbAccess.Default.Login(dlg.Password);
                        dlg.Password = string.Empty;//reset the password
                        if (check)
                        {
                            break;
                        }
                        //incorrect data
                        dlg.Message = Language.Default.LoadText("LOGIN_FAIL_MSG");
                        dialogResult = dlg.ShowDialog(Program.MainForm);
                    }
                    // Cleared only after the loop, so every retry dialog is still covered by the
                    // flag and the next idle event can lock again.
                    Framework.Ultility.Utils.LockEnabledShow = false;
                    // After a successful unlock, when CheckWindowState has turned false, the idle
                    // time is reset once more; the dialog is disposed here because the return
                    // skips the Dispose below.
                    if ((Program.MainForm != null) && (dialogResult != DialogResult.Cancel) && !Program.MainForm.CheckWindowState)
                    {
                        Program.MainForm.SetIdleTime();
                        dlg.Dispose();
                        return;

                    }

                }
                dlg.Dispose();
            }
            else
            {

                Program.MainForm.SetIdleTime();


                if (dlg == null)
                {
                    dlg = new UnLockDlg();
                    dlg.DialogTitle = "Enter master password to unlock VelmeTro";
                    dlg.DialogLoginButtonText = "Unlock";
                    dlg.DialogCancelButtonText = "Exit";

                }
                if (Program.MainForm != null)
                {
                    dlg.StartPosition = FormStartPosition.Manual;
                    // Integer centering over the main form, for example X = 100 + 800/2 - 300/2 =
                    // 350 for a form at X 100 that is 800 wide and a dialog 300 wide; Y is found
                    // the same way.
                    dlg.Location = new Point(Program.MainForm.Location.X + Program.MainForm.Width / 2 -
                                             dlg.Width / 2,
                                             Program.MainForm.Location.Y + Program.MainForm.Height / 2 -
                                             dlg.Height / 2);

                }
                if (!Framework.Ultility.Utils.LockEnabledShow)
                {
                    Framework.Ultility.Utils.LockEnabledShow = true;
                    DialogResult dialogResult = dlg.ShowDialog(Program.MainForm);

                    bool check = false;
                    while (!check)
                    {
                        if (dialogResult == DialogResult.Cancel)
                        {
                            dlg.Exit();
                            break;
                        }
                        check = DbAccess.Default.Login(dlg.Password);
                        dlg.Password = string.Empty;//reset the password
                        if (check)
                        {

                            break;
                        }


                        //incorrect data
                        dlg.Message = Language.Default.LoadText("LOGIN_FAIL_MSG");
                        dialogResult = dlg.ShowDialog(Program.MainForm);
                    }
                    Framework.Ultility.Utils.LockEnabledShow = false;
                    if ((Program.MainForm != null) && (dialogResult != DialogResult.Cancel) && !Program.MainForm.CheckWindowState)
                    {
                        Program.MainForm.SetIdleTime();

                    }

                }
                dlg.Dispose();
            }

        }
    }
}
