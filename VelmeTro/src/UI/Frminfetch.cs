using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Tells that a licence could not be fetched or validated, and offers to try again.
    /// </summary>
    public static class Frminfetch
    {
        /// <summary>
        /// Shows message modally. OK means try again; Cancel (Close or closing the box) gives up.
        /// </summary>
        public static DialogResult ShowMsg(string message)
        {
            return ConfirmBox.Show((message ?? string.Empty).Trim(), "VelmeTro - License", "Try again", "Close", (int)DialogResult.Cancel);
        }
    }
}
