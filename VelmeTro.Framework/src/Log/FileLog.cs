/*
 * Appends log entries to a text file in Config.Default.DbFolder. Write(Exception) formats the UTC
 * time, the message and the stack trace, then passes the text to Write(string), which makes sure
 * the entry ends with the dash separator line and appends it. Failures while writing are caught
 * and dropped, so a logging call does not throw to its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace VelmeTro.Framework.Log
{
    public class FileLog
    {
        private const string EndLine = "-----------------------------------------------------------------";
        /// <summary>
        /// Starts with a backslash because it is joined straight onto the folder path.
        /// </summary>
        private const string LogFileName = "\\velmetro.log";

        public static void Write(System.Exception ex)
        {
            Write(GenerateLogString(ex));
        }

        public static void Write(string msg)
        {
            try
            {
                // GenerateLogString already ends with the separator, so exception entries do not
                // get a second one. A null msg throws here and is swallowed, and nothing is
                // written.
                if (!msg.Contains(EndLine))
                {
                    msg = msg + Environment.NewLine + EndLine + Environment.NewLine;
                }
                // Append mode creates the file if it is missing and otherwise adds to its end.
                FileStream fs = new FileStream(Config.Default.DbFolder + LogFileName, FileMode.Append, FileAccess.Write);
                StreamWriter writer = new StreamWriter(fs);                
                writer.WriteLine(msg);
                writer.Close();
                fs.Close();
            }
            catch
            {
            }
        }

        private static string GenerateLogString(System.Exception e)
        {
            string log;

            try
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("Log Timed: ");
                builder.Append(DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
                builder.Append(Environment.NewLine);
                builder.Append("Message: ");
                builder.Append(e.Message);
                builder.Append(Environment.NewLine);
                builder.Append("Stack Trace: ");
                builder.Append(e.StackTrace);
                builder.Append(Environment.NewLine);
                builder.Append(EndLine);
                builder.Append(Environment.NewLine);
                log = builder.ToString();
            }
            catch (System.Exception)
            {
                // A null exception throws on e.Message, and the entry gets this text instead.
                log = "Unable to generate log message";
            }

            return log;
        }        
    }
}
