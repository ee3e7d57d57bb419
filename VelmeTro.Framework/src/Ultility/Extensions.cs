/*
 * Helpers for writing a MailMessage to a file and for turning loosely typed values, such as
 * database fields or text-box contents, into int or DateTime with fallbacks instead of exceptions.
 * Save drives System.Net.Mail's non-public MailWriter through reflection, so the message is
 * serialized into a file stream rather than sent over SMTP.
 */
namespace VelmeTro.Framework.Ultility
{
    using System;
    using System.Net.Mail;
    using System.IO;
    using System.Reflection;
    using System.Linq.Expressions;
    using Microsoft.Win32;

    public static class ExtensionMethods
    {

        /// <summary>
        /// MailWriter, its Stream constructor, MailMessage.Send and MailWriter.Close are non-public
        /// and looked up by name. If the running framework lacks any of them, the lookup returns
        /// null and the next call throws. FileMode.Create overwrites an existing file.
        /// </summary>
        public static void Save(this MailMessage message, string fileName)
        {
            Assembly assembly = typeof(SmtpClient).Assembly;
            Type mailWriterType = assembly.GetType("System.Net.Mail.MailWriter");

            using (var fileStream = new FileStream(fileName, System.IO.FileMode.Create))
            {
                var mailWriterConstructor = mailWriterType.GetConstructor(
                    BindingFlags.Instance | BindingFlags.NonPublic, null,
                    new[] { typeof(System.IO.Stream) }, null);

                var mailWriter = mailWriterConstructor.Invoke(new object[] { fileStream });

                var sendMethod = typeof(MailMessage).GetMethod(
                    "Send",
                    BindingFlags.Instance | BindingFlags.NonPublic);

                sendMethod.Invoke(message,
                    BindingFlags.Instance | BindingFlags.NonPublic, null,
                    new object[] { mailWriter, true },
                    null);

                var closeMethod = mailWriter.GetType().GetMethod(
                    "Close",
                    BindingFlags.Instance | BindingFlags.NonPublic);

                closeMethod.Invoke(mailWriter,
                    BindingFlags.Instance | BindingFlags.NonPublic, null,
                    new object[] { }, null);
            }
        }

    }

    public class ConvertUtility
    {
        public static int ConvertToInt(object valueFromDb)
        {
            try
            {
                // Any boxed number in int range converts, such as 5L or 5m. DBNull, null, a value
                // beyond int range and text that is not a number give 0.
                return valueFromDb == DBNull.Value ? 0 : Convert.ToInt32(valueFromDb);
            }
            catch { return 0; }
        }
        /// <summary>
        /// Null makes ToString throw and yields 0 through the catch. "" yields 0 and "42" yields
        /// 42, while "4.2" or "abc" yields 0 because Convert.ToInt32 rejects them.
        /// </summary>
        public static int ConvertToInt32(object valueFromTextbox)
        {
            try
            {
                return (valueFromTextbox.ToString() == "" ? 0 : Convert.ToInt32(valueFromTextbox));
            }
            catch { return 0; }
        }

        /// <summary>
        /// A conversion failure and DateTime.MinValue, which Convert.ToDateTime returns for null,
        /// are both replaced by the current local time.
        /// </summary>
        public static DateTime ToDateTime(object obj)
        {
            DateTime result;
            try
            {
                result = Convert.ToDateTime(obj);
            }
            catch
            {
                result = DateTime.Now;
            }

            if (result == new DateTime(1, 1, 1))
            {
                return DateTime.Now;
            }

            return result;
        }
    }
}
