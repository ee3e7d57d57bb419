/*
 * Two controllers, each with one shared instance created on first use, show a modal settings
 * dialog for the idle lock or face threshold. The dialog is filled from Config with a clamped
 * value. The OK handler validates the typed text, saves it through Config, then closes the dialog
 * and clears the field. Invalid input leaves the dialog open.
 */
using System;
using System.Windows.Forms;
using VelmeTro.Framework;
using VelmeTro.Framework.Ultility;
using VelmeTro.UI;

namespace VelmeTro.Control
{
    // ReSharper disable once InconsistentNaming
    internal class LockOptionControler
    {
        static private LockOptionControler _default;
        private LockOption _lockOptionDlg;
        public static LockOptionControler Default
        {
            // Created lazily on the first access and then reused, so every caller shares the same
            // dialog field.
            get { return _default ?? (_default = new LockOptionControler()); }
        }
        private void LockOptionOk(object sender, EventArgs e)
        {
            string strInterval = _lockOptionDlg.Interval;

            int interval;

            // When parsing fails, interval becomes 0, which the range check below then rejects.
            int.TryParse(strInterval, out interval);

            // For example, "30" passes, while "10", "400" or "abc" (parsed as 0) are refused.
            if(interval< 15 || interval > 360)
            {
                MsgBox.Show("The value must be greater than or equal to 15(s), and less than or equal to 360(s)", Language.Default.LoadText(Language.MessageBoxClose));

                // Returning here keeps the dialog open so the user can correct the value.
                return;
            }

            Config.Default.SetInterval(interval);

            if (_lockOptionDlg.LockChecked)
            {
                // The flag is stored as the string "1" or "0", not as a bool.
                Utils.LockEnabled = "1";
            }
            else
            {
                Utils.LockEnabled = "0";
            }


            // The idle time is refreshed only when a main form exists.
            if(Program.MainForm != null)
            Program.MainForm.SetIdleTime();

            // Closing ends the ShowDialog call in ShowLockOptionDlg, which then disposes the form.
            _lockOptionDlg.Close();
            _lockOptionDlg = null;
        }

        public void ShowLockOptionDlg(object sender,EventArgs e)
        {
            try
            {
                int interval = Config.Default.Interval;

                // The stored interval is clamped to 1..360 before display, so 0 becomes 1 and 500
                // becomes 360.
                if(interval <= 0)
                {
                    interval = 1;
                }
                else if(interval > 360)
                {
                    interval = 360;
                }

                _lockOptionDlg = new LockOption();

                _lockOptionDlg.DialogLoginButtonText = "OK";
                _lockOptionDlg.DialogCancelText = "Cancel";
                _lockOptionDlg.Interval = interval.ToString();

                // The OK button calls LockOptionOk, which reads back this same dialog through the
                // field.
                _lockOptionDlg.MapEventOkClick(LockOptionOk);

                // Disposed once it closes, though the OK handler may have cleared the field by then.
                using (_lockOptionDlg)
                {
                    // This blocks until the dialog closes, with the main form as its owner.
                    _lockOptionDlg.ShowDialog(Program.MainForm);
                }
            }
            catch (Exception ex)
            {
                // Any failure while building or showing the dialog is logged and swallowed.
                Framework.Log.FileLog.Write(ex);
            }
        }
    }

    internal class FaceSettingControler
    {
        static private FaceSettingControler _default;
        private FrmFaceSeting _faceSettingDlg;
        public static FaceSettingControler Default
        {
            get { return _default ?? (_default = new FaceSettingControler()); }
        }
        private void FaceSettingOk(object sender, EventArgs e)
        {
            string strThreshold = _faceSettingDlg.Threshold;

            float threshold;

            // Unparseable text is refused like a value outside 0 to 1.
            if (!float.TryParse(strThreshold, out threshold) || threshold < 0 || threshold > 1)
            {
                MsgBox.Show("The value must be greater than or equal to 0.0, and less than or equal to 1.", Language.Default.LoadText(Language.MessageBoxClose));

                return;
            }

            Config.Default.SetThreshold(threshold);


            _faceSettingDlg.Close();
            _faceSettingDlg = null;
        }

        public void ShowFaceSettingDlg(object sender, EventArgs e)
        {
            try
            {
                // The threshold is clamped to 0..1 for display, so -0.2 becomes 0 and 1.5 becomes
                // 1.
                double threshold = Config.Default.Threshold;

                if (threshold < 0)
                {
                    threshold = 0;
                }
                else if (threshold > 1)
                {
                    threshold = 1;
                }

                _faceSettingDlg = new FrmFaceSeting();

                _faceSettingDlg.DialogLoginButtonText = "OK";
                _faceSettingDlg.DialogCancelText = "Cancel";
                _faceSettingDlg.Threshold = threshold.ToString();

                _faceSettingDlg.MapEventOkClick(FaceSettingOk);

                // Disposed once it closes, though the OK handler may have cleared the field by then.
                using (_faceSettingDlg)
                {
                    _faceSettingDlg.ShowDialog(Program.MainForm);
                }
            }
            catch (Exception ex)
            {
                Framework.Log.FileLog.Write(ex);
            }
        }
    }
}
