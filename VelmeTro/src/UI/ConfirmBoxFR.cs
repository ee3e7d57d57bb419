using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Asks, after a master password change, whether face recognition sign-in stays on.
    /// </summary>
    public static class ConfirmBoxFR
    {
        /// <summary>
        /// Yes keeps face recognition sign-in; No (or closing the box) turns it off.
        /// </summary>
        public static DialogResult ShowDlg()
        {
            return ConfirmBox.Show("Face recognition sign-in is on. Do you want to keep it with the new master password?",
                "Face recognition", "Keep", "Turn off", (int)DialogResult.No) == DialogResult.OK ? DialogResult.Yes : DialogResult.No;
        }
    }
}
