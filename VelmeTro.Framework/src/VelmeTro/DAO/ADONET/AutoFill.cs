/*
 * Loads AutoFill.cfg from the application folder once, on the first read of Default, and maps a
 * category id to the username and password field names stored on the matching element.
 */
using System;
using System.Xml;

using VelmeTro.Framework.Log;

namespace VelmeTro.DAO.ADONET
{
    public class AutoFill
    {
        private static AutoFill _default;
        XmlDocument autoFillFile = new XmlDocument ();
        private AutoFill ()
        {
            try
            {
                autoFillFile.Load(VelmeTro.Framework.Config.Default.AppFolder + "\\AutoFill.cfg");
            }
            catch (Exception ex)
            {
                FileLog.Write(ex);
                // The exception leaves _default null, so the next read of Default tries the load
                // again.
                throw new Exception("ERROR_AUTO_FILL_LOAD_FAIL");
            }
        }
        public static AutoFill Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new AutoFill();
                }
                return _default;
            }
        }
        public void MapingFields(string categoryId, out string usernameField, out string passwordField)
        {
            usernameField = string.Empty;
            passwordField = string.Empty;
            if (autoFillFile == null)
            {
                return;
            }
            // GetElementById finds only attributes declared as ID type, such as by a DTD;
            // otherwise it returns null and both outputs stay empty.
            XmlNode xmlNode = autoFillFile.GetElementById(categoryId);
            if (xmlNode == null)
            {
                return;
            }
            usernameField = xmlNode.Attributes["username"].Value;
            passwordField = xmlNode.Attributes["password"].Value;
        }
    }
}
