/*
 * Runs the dialog for changing or removing the master password. A single, lazily created instance
 * opens a new dialog, wires its own handlers to it and responds to typing, password generation,
 * Enter or Escape, OK and remove clicks. All handlers share the _changePasswordDlg field:
 * ShowDialog sets it, and a handler sets it to null right after closing the dialog, so the null
 * checks make later events return early. OK and remove both verify the old password by logging in,
 * change it through DbAccess, switch the main form's auto-lock, update the stored auth-type code
 * for the new password and pass the new password to Authentication.
 */
using System;
using System.Windows.Forms;
using VelmeTro.DAO;
using VelmeTro.DAO.ADONET;
using VelmeTro.Framework;
using VelmeTro.Framework.Ultility;
using VelmeTro.UI;

namespace VelmeTro.Control
{
    /// <summary>
    /// Handlers ignore their sender and event arguments and read everything from the stored dialog,
    /// which is why the key handler can call OkClick with nulls.
    /// </summary>
    internal class ChangeMasterPasswordControler
    {
        /// <summary>
        /// Backing field for Default; it stays null until the property is first read.
        /// </summary>
        private static ChangeMasterPasswordControler _default;
        /// <summary>
        /// The dialog now showing, or null when none is. Only ShowDialog sets it, and handlers
        /// clear it after closing the dialog.
        /// </summary>
        private ChangePassword _changePasswordDlg;

        public static ChangeMasterPasswordControler Default
        {
            // Creates the instance on the first read and returns that same instance on every later
            // read.
            get { return _default ?? (_default = new ChangeMasterPasswordControler()); }
        }

        /// <summary>
        /// Private, so Default is the only way to get an instance.
        /// </summary>
        private ChangeMasterPasswordControler()
        {
        }

        // ReSharper disable once UnusedParameter.Local
        private void ChangePassTextChanged(object sender, EventArgs e)
        {
            // Returns early when no dialog is tracked, for example after Escape or a successful OK
            // has cleared the field.
            if (_changePasswordDlg == null) return;

            var password = _changePasswordDlg.NewPassword;
            // Strength depends on length alone: under 8 gives level 0, 8 or 9 gives level 1, and
            // 10 or more gives level 2. For example, a 9-character password shows level 1.
            if (password.Length < 8)
            {
                _changePasswordDlg.SetPassStrongIndicator(0);
            }
            else if (password.Length < 10)
            {
                _changePasswordDlg.SetPassStrongIndicator(1);

            }
            else
            {
                _changePasswordDlg.SetPassStrongIndicator(2);

            }

        }

        // ReSharper disable once UnusedParameter.Local
        private void PasswordGen(Object sender, EventArgs e)
        {
            // Replaces the new-password text with a generated one and reveals both fields so the
            // user can see it. OkClick skips the retype comparison when the dialog reports
            // CheckGenClick.
            _changePasswordDlg.NewPassword = Utils.Generate(10);
            _changePasswordDlg.ShowPass();
            _changePasswordDlg.ShowRetypePass();
            _changePasswordDlg.SetFocus();
        }

        private void EnterOrEscPress(Object sender, KeyPressEventArgs e)
        {
            // '\r' is Enter, which takes the same path as the OK button. 27 is the ASCII Escape
            // code, which closes the dialog without saving anything.
            if (e.KeyChar == '\r')
            {
                // Null arguments are harmless here because OkClick reads only the stored dialog.
                OkClick(null, null);
            }
            else if (e.KeyChar == 27)
            {
                _changePasswordDlg.Close();
                _changePasswordDlg = null;
            }
        }

        // ReSharper disable once UnusedParameter.Local
        private void btnRemoveClick(object sender, EventArgs e)
        {
            if (_changePasswordDlg == null) return;
            var strOldPass = _changePasswordDlg.OldPassword;
            // Removing the password means setting it to this literal. The success branch below and
            // OkClick both treat the literal as the sign to disable the main form's auto-lock.
            var strNewPass = "nopassword";
            if (string.IsNullOrEmpty(strOldPass))
            {
                // An empty old password field is checked by logging in with the empty-password key,
                // so a vault that currently has no password can be changed without typing one.
                if (!DbAccess.Default.Login(Config.EmptyPassword))
                {
                    MsgBox.Show(Language.Default.LoadText("OLD_PASSWORD_NOT_MATCH"),
                         Language.Default.LoadText(Language.MessageBoxClose));
                    return;
                }
            }
            else if (!DbAccess.Default.Login(strOldPass))
            {
                // A typed old password is checked by logging in with it. Any failure stops before
                // anything is changed.
                MsgBox.Show(Language.Default.LoadText("OLD_PASSWORD_NOT_MATCH"),
                    Language.Default.LoadText(Language.MessageBoxClose));
                return;
            }
            // The last argument sets the default button to DialogResult.No. Only an OK answer
            // continues, so any other way of closing the box leaves the password unchanged.
            var result = ConfirmBox.Show("Your data will be accessible to anyone who opens VelmeTro.", string.Empty, Language.Default.LoadText(Language.Default.ConfirmBoxOk), Language.Default.LoadText(Language.Default.ConfirmBoxCancel), (int)DialogResult.No);

            if (result != DialogResult.OK)
                return;

            // With no old password given, the store is opened with the empty-password key, matching
            // how the login check above was done.
            var bSuccessState = string.IsNullOrEmpty(strOldPass)
                    ? DbAccess.Default.ChangePassword(Config.EmptyPassword, strNewPass)
                    : DbAccess.Default.ChangePassword(strOldPass, strNewPass);
            // On failure the dialog stays open, so the user can retry or cancel.
            if (bSuccessState == false)
            {
                MsgBox.Show(Language.Default.LoadText("CAN_NOT_CHANGE_PASSWORD"),
                    Language.Default.LoadText(Language.MessageBoxClose));
            }
            else
            {
                if (strNewPass.Equals("nopassword"))
                {
                    Program.MainForm.DisableUiAutoLock();
                }
                else
                {
                    Program.MainForm.EnableUiAutoLock();
                }
                // The auth-type record is keyed by the new password, so this lookup comes after
                // the change has succeeded.
                string strAuthType = DbAccess.Default.GetAuthType(strNewPass);
                if (strAuthType != string.Empty)
                {
                   
                        // If the code contains "3", ConfirmBoxFR decides. Yes stores "1,3" and
                        // falls through to the shared ending below; any other answer stores "1",
                        // closes the dialog and returns.
                        if (strAuthType.Contains("3"))
                        {
                            result = ConfirmBoxFR.ShowDlg();
                            if (result == DialogResult.Yes)
                            {
                                strAuthType = "1,3";
                                DbAccess.Default.ChangePasswordAuthType(strNewPass, strAuthType);
                            }
                            else
                            {
                                strAuthType = "1";
                                DbAccess.Default.ChangePasswordAuthType(strNewPass, strAuthType);
                                Authentication.Default.Password = strNewPass;
                                _changePasswordDlg.Close();
                                _changePasswordDlg = null;
                                return;
                            }
                        }
                        else
                        {
                            // Any stored code without "3" is overwritten with "1" before the
                            // dialog closes.
                            strAuthType = "1";
                            DbAccess.Default.ChangePasswordAuthType(strNewPass, strAuthType);
                            Authentication.Default.Password = strNewPass;
                            _changePasswordDlg.Close();
                            _changePasswordDlg = null;
                            return;                            
                        }
                   
                }
                else if (strAuthType == string.Empty)
                {
                    // No code exists yet for this password, so a new record is inserted.
                    DbAccess.Default.InsertAuthType(strNewPass);
                }
                // Shared ending for the inserted-record and "1,3" cases: the dialog closes and the
                // session keeps the new password.
                _changePasswordDlg.Close();
                _changePasswordDlg = null;
                Authentication.Default.Password = strNewPass;
            }
        }


        // ReSharper disable once UnusedParameter.Local
        private void OkClick(Object sender, EventArgs e)
        {
            // Checks run in a fixed order: old password, then a non-empty new password, then the
            // retype match, then the store change. Each failure shows a message and leaves the
            // dialog open.
            if (_changePasswordDlg == null) return;
            // Check correct old password
            var strOldPass = _changePasswordDlg.OldPassword;
            var strNewPass = _changePasswordDlg.NewPassword;
            var strRetypePass = _changePasswordDlg.RetypePassword;
           
            // An empty old-password field means the store is expected to use the empty-password
            // key. For example, an empty field calls Login(Config.EmptyPassword), while "abc"
            // calls Login("abc").
            if (string.IsNullOrEmpty(strOldPass))
            {
                if (!DbAccess.Default.Login(Config.EmptyPassword))
                {
                    MsgBox.Show(Language.Default.LoadText("OLD_PASSWORD_NOT_MATCH"),
                         Language.Default.LoadText(Language.MessageBoxClose));
                    return;
                }
            }
            else if (!DbAccess.Default.Login(strOldPass))
            {
                MsgBox.Show(Language.Default.LoadText("OLD_PASSWORD_NOT_MATCH"),
                    Language.Default.LoadText(Language.MessageBoxClose));
                return;
            }

            if (string.IsNullOrEmpty(strNewPass))
            {
                MsgBox.Show(Language.Default.LoadText("NEW_PASSWORD_REQUIRED"),
                    Language.Default.LoadText(Language.MessageBoxClose));
            }
            else if (!_changePasswordDlg.CheckGenClick && strNewPass != strRetypePass)
            {
                // The retype field is compared only when the dialog does not report CheckGenClick,
                // so a generated password needs no second entry.
                MsgBox.Show(Language.Default.LoadText("RETYPE_PASSWORD_IS_NOT_MATCH"),
                    Language.Default.LoadText(Language.MessageBoxClose));
            }
            else
            {
                // The old key passed here matches the login check above, so an empty field changes
                // a store opened with Config.EmptyPassword.
                var bSuccessState = string.IsNullOrEmpty(strOldPass)
                    ? DbAccess.Default.ChangePassword(Config.EmptyPassword, strNewPass)
                    : DbAccess.Default.ChangePassword(strOldPass, strNewPass);
                if (bSuccessState == false)
                {
                    MsgBox.Show(Language.Default.LoadText("CAN_NOT_CHANGE_PASSWORD"),
                        Language.Default.LoadText(Language.MessageBoxClose));
                }
                else
                {
                    // Typing the literal "nopassword" as the new password disables auto-lock, just
                    // as the remove button does; any other password turns auto-lock back on.
                    if (strNewPass.Equals("nopassword"))
                    {
                        Program.MainForm.DisableUiAutoLock();
                    }
                    else
                    {
                        Program.MainForm.EnableUiAutoLock();
                    }
                    string strAuthType = DbAccess.Default.GetAuthType(strNewPass);
                    if (strAuthType != string.Empty) //if had told auth type for finger or face or both
                    {
                        if (strAuthType.Contains("3"))
                        { //if have face authtication thi show confirm to choose
                            // Yes keeps "3" alongside "1" and falls through to the shared ending;
                            // any other answer reduces the code to "1".
                            var result = ConfirmBoxFR.ShowDlg();
                            if (result == DialogResult.Yes)
                            {
                                {
                                    strAuthType = "1,3";
                                    DbAccess.Default.ChangePasswordAuthType(strNewPass, strAuthType);
                                }
                            }
                            else
                            {
                                strAuthType = "1";
                                DbAccess.Default.ChangePasswordAuthType(strNewPass, strAuthType);
                                Authentication.Default.Password = strNewPass;
                                _changePasswordDlg.Close();
                                _changePasswordDlg = null;
                                return;
                            }
                          
                        }//just fingerauth -> user may change masterpasss, so if still have old chose fingerprint only
                        else
                        {
                            strAuthType = "1";
                            DbAccess.Default.ChangePasswordAuthType(strNewPass, strAuthType);
                            Authentication.Default.Password = strNewPass;
                            _changePasswordDlg.Close();
                            _changePasswordDlg = null;
                            return;
                            
                        }
                        
                    }
                    else if (strAuthType == string.Empty)
                    { 
                        DbAccess.Default.InsertAuthType(strNewPass);
                    }
                    // Every successful path gives Authentication the new password before the
                    // dialog closes.
                    Authentication.Default.Password = strNewPass;
                    _changePasswordDlg.Close();
                    _changePasswordDlg = null;
                }
            }
        }

        /// <summary>
        /// Public entry point with an event-handler signature; the sender and arguments are not
        /// used.
        /// </summary>
        public void ShowDialog(Object sender, EventArgs e)
        {
            // A fresh dialog is made for each call and all handlers are wired to it before it is
            // shown modally, owned by the main form; it is disposed once it closes.
            ChangePassword dialog = _changePasswordDlg = new ChangePassword();
            _changePasswordDlg.SetEventPassGen(PasswordGen);
            _changePasswordDlg.SetEventPassTextChange(ChangePassTextChanged);
            _changePasswordDlg.MapEventOkClick(OkClick);
            _changePasswordDlg.MapEventBtnRemoveClick(btnRemoveClick);
            _changePasswordDlg.MapEventKeyPress(EnterOrEscPress);
            _changePasswordDlg.DialogTitle = Language.Default.LoadText(Language.ChangePassTitle);
            _changePasswordDlg.GenPassText = "Generate";
            // Display dialog
            var result = _changePasswordDlg.ShowDialog(Program.MainForm);
            // A Cancel result clears the field; paths that closed through a handler have already
            // cleared it.
            if (result == DialogResult.Cancel)
            {
                _changePasswordDlg = null;
            }
            dialog.Dispose();

        }
    }
}
