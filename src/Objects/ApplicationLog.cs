using System;
using System.IO;

namespace cysaLin.Objects
{
    /// <summary>
    /// Where a log entry comes from.
    /// </summary>
    public enum LogSource
    {
        Method,
        Exception,
        Property
    }

    /// <summary>
    /// How much is logged: None writes nothing, Errors only exceptions, Detailed everything.
    /// </summary>
    public enum LogLevel
    {
        None,
        Errors,
        Detailed
    }

    /// <summary>
    /// The add-in's log: one line an entry in Config.LogPath, kept as Config.ApplicationLogLevel
    /// says.
    /// </summary>
    public class ApplicationLog
    {
        private const string LogFileName = "ApplicationLog.txt";
        private static readonly object sync = new object();

        private ApplicationLog()
        {
        }

        /// <summary>
        /// Logs the message with the sender's type and the thread.
        /// </summary>
        public static void Add(object sender, LogSource source, string message)
        {
            Write(source, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}: {4}", DateTime.Now,
                System.Threading.Thread.CurrentThread.ManagedThreadId, source,
                sender == null ? "-" : sender.GetType().Name, message));
        }

        /// <summary>
        /// Logs the message as it is, with its time.
        /// </summary>
        public static void AddFlat(object sender, LogSource source, string message)
        {
            Write(source, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}", DateTime.Now, message));
        }

        private static void Write(LogSource source, string line)
        {
            LogLevel level = Config.ApplicationLogLevel;
            if (level == LogLevel.None || (level == LogLevel.Errors && source != LogSource.Exception))
            {
                return;
            }
            try
            {
                lock (sync)
                {
                    File.AppendAllText(Config.LogPath + LogFileName, line + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
