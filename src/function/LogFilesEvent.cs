/*
 * Each AddLogFile call opens, appends to and closes the file, creating it if absent, so no handle
 * is held between calls; stamps use local time.
 */
using System;
using System.IO;

namespace ContactsImport.function
{
    /// <summary>
    /// Appends dated lines to {name}.log beside the program.
    /// </summary>
    public class LogFilesEvent
    {
        readonly string m_path;

        public LogFilesEvent(string name)
        {
            m_path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".log");
        }

        public void AddLogFile(string text)
        {
            File.AppendAllText(m_path, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, text, Environment.NewLine));
        }
    }
}
