// Stand-in for the maker's Calranex.Utility library: a thread-safe logger writing text files to a
// "Logs" folder beside the program.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Calranex.Utility
{
    /// <summary>
    /// Writes log lines to one current file. Every member takes the same lock, so engines may log
    /// from many threads. Logging before StartLogging starts a file on first use.
    /// </summary>
    public static class Logger
    {
        #region Fields and Properties

        private static readonly object _lockObject = new object();
        private static StreamWriter _writer;
        private static string _currentLogFileName;

        /// <summary>
        /// When on, lines logged as debug-only (including method entries) are written; when off they
        /// are dropped.
        /// </summary>
        public static bool DebugMode { get; set; }

        /// <summary>
        /// Full path of the current log file. A file is started if none has been started yet.
        /// </summary>
        public static string CurrentLogFileName
        {
            get
            {
                lock (_lockObject)
                {
                    if (_currentLogFileName == null)
                    {
                        StartLogging("Log", Environment.MachineName);
                    }
                    return _currentLogFileName;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Closes any open log file and starts a new one named from the prefix, the server name and
        /// the current time, in the Logs folder beside the program.
        /// </summary>
        public static void StartLogging(string pPrefix, string pServerName)
        {
            lock (_lockObject)
            {
                StopLogging();
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                Directory.CreateDirectory(folder);
                string name = string.Format("{0}_{1}_{2:yyyy_MM_dd_HH_mm_ss}.log", pPrefix, pServerName, DateTime.Now);
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                {
                    name = name.Replace(invalidChar, '_');
                }
                _currentLogFileName = Path.Combine(folder, name);
                _writer = new StreamWriter(new FileStream(_currentLogFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
            }
        }

        /// <summary>
        /// Flushes and closes the current log file. A later Log call starts a new file.
        /// </summary>
        public static void StopLogging()
        {
            lock (_lockObject)
            {
                if (_writer == null)
                {
                    return;
                }
                _writer.Flush();
                _writer.Dispose();
                _writer = null;
            }
        }

        /// <summary>
        /// Writes pending lines to disk so the file can be read by another program.
        /// </summary>
        public static void FlushLogging()
        {
            lock (_lockObject)
            {
                _writer?.Flush();
            }
        }

        /// <summary>
        /// Writes one line to the log file.
        /// </summary>
        /// <param name="pLine">Text to log.</param>
        /// <param name="pAddTimeStamp">Prefix the line with the date and time.</param>
        /// <param name="pWriteToConsole">Also write the line to the console.</param>
        /// <param name="pWriteToDebugOutput">Also write the line to the debugger output.</param>
        /// <param name="pDebugOnly">Write the line only when DebugMode is on.</param>
        /// <param name="pFlushNow">Flush the file straight after writing the line.</param>
        /// <param name="pAddThreadId">Prefix the line with the managed thread id.</param>
        /// <param name="pBlankLineAfter">Write an empty line after the line.</param>
        public static void Log(string pLine, bool pAddTimeStamp = false, bool pWriteToConsole = false,
            bool pWriteToDebugOutput = false, bool pDebugOnly = false, bool pFlushNow = false,
            bool pAddThreadId = false, bool pBlankLineAfter = false)
        {
            if (pDebugOnly && !DebugMode)
            {
                return;
            }

            string line = pLine;
            if (pAddThreadId)
            {
                line = "[T" + Thread.CurrentThread.ManagedThreadId + "] " + line;
            }
            if (pAddTimeStamp)
            {
                line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + line;
            }

            lock (_lockObject)
            {
                if (_writer == null)
                {
                    StartLogging("Log", Environment.MachineName);
                }
                _writer.WriteLine(line);
                if (pBlankLineAfter)
                {
                    _writer.WriteLine();
                }
                if (pFlushNow)
                {
                    _writer.Flush();
                }
            }

            if (pWriteToConsole)
            {
                Console.WriteLine(line);
            }
            if (pWriteToDebugOutput)
            {
                Debug.WriteLine(line);
            }
        }

        /// <summary>
        /// Logs entry into a method, with the caller's type name, as a debug-only line.
        /// </summary>
        public static void LogMethodEntry(string pMethodName, object pCaller)
        {
            string typeName = pCaller == null ? "" : pCaller.GetType().Name + ".";
            Log("Entering " + typeName + pMethodName, true, false, false, true, false, true);
        }

        #endregion
    }
}
