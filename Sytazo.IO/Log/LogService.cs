/*
 * Appends timestamped lines tagged INFO, ERROR or FATAL to one log file per day in a Logs folder
 * under the program's base directory. A lock serializes writes within the process, and any failure
 * is swallowed.
 */
using System;
using System.IO;

namespace Sytazo.IO.Log
{
    /// <summary>
    /// 日志服务：把带时间和级别的一行追加到程序目录 Logs 下当天的文件中；记录失败时不抛出异常。
    /// </summary>
    public static class LogService
    {
        private static readonly object _lock = new object();

        #region 写日志

        public static void WriteInfo(string message) => Write("INFO", message);

        public static void WriteError(string message) => Write("ERROR", message);

        /// <summary>
        /// A null exception writes an empty message.
        /// </summary>
        public static void WriteError(Exception exception) => Write("ERROR", exception?.ToString());

        public static void WriteError(string message, Exception exception) => Write("ERROR", message + Environment.NewLine + exception);

        public static void WriteFatal(Exception exception) => Write("FATAL", exception?.ToString());

        #endregion

        private static void Write(string level, string message)
        {
            try
            {
                var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                lock (_lock)
                {
                    Directory.CreateDirectory(folder);
                    // The file name is the date in yyyy-MM-dd form, so a new file starts each day;
                    // each line starts with the time to the millisecond.
                    File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                        $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
                }
            }
            catch
            {
                // 日志不影响程序运行。
            }
        }
    }
}
