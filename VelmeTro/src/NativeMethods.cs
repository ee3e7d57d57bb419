/*
 * Win32 interop for posting a message to windows, using a message id registered by name.
 */
using System.Runtime.InteropServices;

namespace VelmeTro
{
    // ReSharper disable once InconsistentNaming
    internal class NativeMethods
    {
        /// <summary>
        /// 0xffff is the Win32 HWND_BROADCAST handle, which targets all top-level windows.
        /// </summary>
        public const int HwndBroadcast = 0xffff;

        /// <summary>
        /// Registering the same string returns the same id in every process.
        /// </summary>
        public static readonly int WmShowme = RegisterWindowMessage("WM_SHOWME");

        [DllImport("user32")]
        public static extern bool PostMessage(System.IntPtr hwnd, int msg, System.IntPtr wparam, System.IntPtr lparam);

        [DllImport("user32")]
        public static extern int RegisterWindowMessage(string message);
    }
}
