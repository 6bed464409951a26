// Stand-in for the maker's process helpers, which can't be had: opens a link in the default
// browser, through xdg-open where the system can't shell-open a link.
using System;
using System.Diagnostics;

namespace Common.Helpers
{
    public static class ProcessHelper
    {
        public static bool SafeStartBrowserLink(string link)
        {
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    Process.Start(link);
                }
                else
                {
                    Process.Start(new ProcessStartInfo("xdg-open", link) { UseShellExecute = false });
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
