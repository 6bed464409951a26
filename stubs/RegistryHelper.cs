// Stand-in for the maker's registry helpers, which can't be had: Microsoft.Win32 reads that give
// null or the default instead of an exception.
using System;
using Microsoft.Win32;

namespace Common.WinInterop.Helpers
{
    public static class RegistryHelper
    {
        public static RegistryKey SafeOpenSubKey(RegistryKey key, string name, bool writable)
        {
            try
            {
                return key.OpenSubKey(name, writable);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static object SafeGetValue(RegistryKey key, string name, object defaultValue)
        {
            try
            {
                return key.GetValue(name, defaultValue);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
