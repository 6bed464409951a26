/*
 * Tells the Windows shell that file type associations have changed by calling SHChangeNotify.
 */
namespace ColorLibrary
{
    using System;
    using System.Runtime.InteropServices;

    public static class DesktopRefresher
    {
        [DllImport("Shell32.dll", EntryPoint = "SHChangeNotify")]
        static extern int ShChangeNotify(int wEventId, int uFlags, IntPtr dwItem1, IntPtr dwItem2);

        public static void NotifyAssociationChanged()
        {
            // 0x08000000 is SHCNE_ASSOCCHANGED, which takes no items, so both pointers stay zero;
            // 0x1000 is SHCNF_FLUSH, so the call waits until the shell handles it.
            ShChangeNotify(0x08000000, 0x1000, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
