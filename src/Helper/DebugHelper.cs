/*
 * Timestamps error and event lines and appends them to one log file in the program's folder.
 * ErrorLog writes only the exception message unless withStackTrace asks for the whole exception
 * text.
 */
using System;
using System.IO;

namespace id.go.torlator.fenlerio.bbm.Helper
{
    /// <summary>
    /// Appends errors and events to bbm.log beside the program.
    /// </summary>
    static class DebugHelper
    {
        private static readonly string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bbm.log");

        public static void ErrorLog(string modul, string aksi, string kelas, string method, Exception ex, bool withStackTrace = false)
        {
            Write($"ERROR [{modul}] [{aksi}] {kelas}.{method}: {(withStackTrace ? ex.ToString() : ex.Message)}");
        }

        public static void EventLog(string modul, string aksi, string status, string keterangan)
        {
            Write($"EVENT [{modul}] [{aksi}] [{status}] {keterangan}");
        }

        private static void Write(string line)
        {
            // Each call opens, appends to and closes the file, creating it if missing.
            File.AppendAllText(LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {line}{Environment.NewLine}");
        }
    }
}
