using System;
using System.IO;
using System.Windows.Forms;

namespace Calranex.Utility
{
    /// <summary>
    /// The tool's log: one file a run in the Logs folder beside the executable. Lines holding
    /// "(error)" or "(warning)" are counted for the summaries the pages show.
    /// </summary>
    public static class Logger
    {
        private static readonly object LogLock = new object();
        private static StreamWriter _logFile;

        public static bool DebugMode { get; set; }

        public static int ErrorCount { get; private set; }

        public static int WarningCount { get; private set; }

        public static string CurrentLogFileName { get; private set; }

        /// <summary>
        /// Logs one line. pDebugOnly lines are dropped unless DebugMode is on; pShowMessageBox also
        /// shows the text to the user, as a warning when pWarningBox is set.
        /// </summary>
        public static void Log(string pText, bool pToLogFile = true, bool pToConsole = true, bool pNoTimeStamp = false,
            bool pDebugOnly = false, bool pShowMessageBox = false, bool pWarningBox = false, bool pFlush = false)
        {
            if (pDebugOnly && !DebugMode)
            {
                return;
            }

            string line = pNoTimeStamp ? pText : string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, pText);
            lock (LogLock)
            {
                if (pText.IndexOf("(error)", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    ErrorCount++;
                }
                else if (pText.IndexOf("(warning)", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    WarningCount++;
                }

                if (pToConsole)
                {
                    Console.WriteLine(line);
                }

                if (pToLogFile)
                {
                    if (_logFile == null)
                    {
                        string logFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                        Directory.CreateDirectory(logFolder);
                        CurrentLogFileName = Path.Combine(logFolder, string.Format("Log_{0:yyyyMMdd_HHmmss}.txt", DateTime.Now));
                        _logFile = new StreamWriter(CurrentLogFileName, true);
                    }
                    _logFile.WriteLine(line);
                    if (pFlush)
                    {
                        _logFile.Flush();
                    }
                }
            }

            if (pShowMessageBox)
            {
                bool isError = pText.IndexOf("(error)", StringComparison.OrdinalIgnoreCase) >= 0;
                MessageBox.Show(pText, isError ? "Error" : "Information", MessageBoxButtons.OK,
                    pWarningBox ? MessageBoxIcon.Warning : isError ? MessageBoxIcon.Error : MessageBoxIcon.Information);
            }
        }

        public static void ClearErrorAndWarningCounts()
        {
            ErrorCount = 0;
            WarningCount = 0;
        }

        public static void FlushLogging()
        {
            lock (LogLock)
            {
                if (_logFile != null)
                {
                    _logFile.Flush();
                }
            }
        }

        public static void StopLogging()
        {
            lock (LogLock)
            {
                if (_logFile != null)
                {
                    _logFile.Close();
                    _logFile = null;
                }
            }
        }
    }

    /// <summary>
    /// A separate log written beside an input file, such as the CSV rows that failed to parse.
    /// </summary>
    public class LoggingEx : IDisposable
    {
        private readonly string _folder;
        private StreamWriter _logFile;

        public LoggingEx(string pInputFilePath)
        {
            _folder = Path.GetDirectoryName(Path.GetFullPath(pInputFilePath));
        }

        /// <summary>
        /// Starts the log named pPrefix_[input file name].pExtension, replacing one from an earlier run.
        /// </summary>
        public void StartLogging(string pPrefix, string pInputFileName, string pExtension)
        {
            StopLogging();
            _logFile = new StreamWriter(Path.Combine(_folder, pPrefix + "_" + Path.GetFileNameWithoutExtension(pInputFileName) + "." + pExtension), false);
        }

        public void Log(string pText, bool pAddTimeStamp = true)
        {
            if (_logFile != null)
            {
                _logFile.WriteLine(pAddTimeStamp ? string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, pText) : pText);
            }
        }

        public void StopLogging()
        {
            if (_logFile != null)
            {
                _logFile.Close();
                _logFile = null;
            }
        }

        public void Dispose()
        {
            StopLogging();
        }
    }
}
