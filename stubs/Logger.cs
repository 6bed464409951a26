// Stand-in for the maker's logging library, which can't be had: writes each line to Trace.
using System.Diagnostics;

namespace Common.Core.Logging
{
    public static class Logger
    {
        public static void Log(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
