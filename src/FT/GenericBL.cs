/*
 * Reads the stack-trace switch from app settings and appends error lines to App_Data/ErrorLog.txt
 * under the web root. The exception overload picks the full exception text or only its message and
 * passes it to the string overload. That overload creates the folder if needed and appends under
 * one static lock, so requests in this process don't interleave lines.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace FT.GenericBL
{
    public static class GenericConfigManager
    {
        // True writes the whole exception to the error log, false only its message.
        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            // A missing key reads as false, and a value that is neither true nor false throws
            // FormatException.
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]); }
        }
    }

    public static class ErrorLog
    {
        private static readonly object objLock = new object();

        // Appends a dated line to App_Data/ErrorLog.txt under the web root.
        public static void WriteLog(string strPage, string strMethod, string strMessage)
        {
            string strFile = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "ErrorLog.txt");
            lock (objLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(strFile));
                File.AppendAllText(strFile, DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + " | " + strPage + " | " + strMethod + " | " + strMessage + Environment.NewLine);
            }
        }

        public static void WriteLog(string strPage, string strMethod, bool bStackTrace, Exception ex)
        {
            WriteLog(strPage, strMethod, bStackTrace ? ex.ToString() : ex.Message);
        }
    }
}
