/*
 * Reads and writes saved-login records in two text formats. In the XML format each entry element
 * carries one attribute per field; in the CSV format a header row lists the field names. The
 * string constructor loads a file, tries it as XML first and falls back to CSV when the XML load
 * fails. It fills LoginInfoFields with the names it finds and LoginInfoRecords with one
 * FirefoxLoginInfo per entry or row. SetValueByName and GetValueByName map both formats' field
 * names onto the same properties, and Save writes the current records in either format with a
 * fixed column set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using VelmeTro.BL.Entity;

namespace VelmeTro.Framework.Boundary
{
    public class FirefoxClient
    {
        #region Fields
        /// <summary>
        /// Holds field names in the order read from the file or set by the bool constructor. CSV
        /// row values are matched to these names by position.
        /// </summary>
        private List<String> loginInfoFields;
        private List<FirefoxLoginInfo> _loginInfoRecords;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets the field names each format uses and starts an empty record list. The XML names
        /// include host, user and userFieldName; the CSV names include hostname, username and
        /// usernameField.
        /// </summary>
        public FirefoxClient(bool isXml)
        {
            loginInfoFields = new List<string>();
            if (isXml)
            {
                loginInfoFields.Add("host");
                loginInfoFields.Add("formSubmitURL");
                loginInfoFields.Add("user");
                loginInfoFields.Add("password");
                loginInfoFields.Add("httpRealm");
                loginInfoFields.Add("userFieldName");
                loginInfoFields.Add("passFieldName");
            }
            else
            {
                loginInfoFields.Add("hostname");
                loginInfoFields.Add("formSubmitURL");
                loginInfoFields.Add("username");
                loginInfoFields.Add("password");
                loginInfoFields.Add("httpRealm");
                loginInfoFields.Add("usernameField");
                loginInfoFields.Add("passwordField");
            }            
            _loginInfoRecords = new List<FirefoxLoginInfo>();
        }
        public FirefoxClient(string filename)
        {
            // An empty name returns before either list is made, so both properties stay null.
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the parser fetches no external DTDs or entities.
            xmlDoc.XmlResolver = null;
            StreamReader streamReader = null;
            bool isError = false;
            try
            {
                // Any failure here, such as a missing file or text that is not well-formed XML,
                // sets isError and sends control to the CSV branch.
                using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                using (StreamReader reader = new StreamReader(fs))
                {
                    xmlDoc.LoadXml(reader.ReadToEnd());
                }
            }
            catch
            {
                isError = true;
            }
            if (!isError)
            {
                // Both lists are made only after the XML load succeeds, so a well-formed file with
                // no entries leaves them empty rather than null.
                loginInfoFields = new List<string>();
                _loginInfoRecords = new List<FirefoxLoginInfo>();
                XmlElement root = xmlDoc.DocumentElement;
                if (root == null)
                {
                    return;
                }
                XmlNodeList rootChilds = root.ChildNodes;
                if (rootChilds == null || rootChilds.Count <= 0)
                {
                    return;
                }
                // Only the root's first child is read as the entries element. This matches the
                // layout Save writes: a root, then entries, then one entry per record.
                XmlNode entries = rootChilds[0];
                if (entries.ChildNodes == null || entries.ChildNodes == null || entries.ChildNodes.Count <= 0)
                {
                    return;
                }
                XmlNode firstEntry = entries.ChildNodes[0];
                if (firstEntry == null || firstEntry.Attributes == null || firstEntry.Attributes.Count <= 0)
                {
                    return;
                }
                FirefoxLoginInfo loginInfo = new FirefoxLoginInfo();
                // Field names come only from the first entry's attributes, in document order.
                // Later entries add no names even when they carry other attributes.
                foreach (XmlAttribute item in firstEntry.Attributes)
                {
                    loginInfoFields.Add(item.Name);
                    SetValueByName(loginInfo, item.Name, item.Value);
                }
                _loginInfoRecords.Add(loginInfo);
                if (entries.ChildNodes.Count <= 1)
                {
                    return;
                }
                XmlNodeList entryList = entries.ChildNodes;
                // The remaining entries only set values, and SetValueByName ignores attributes
                // with unknown names.
                for (int i = 1; i < entryList.Count; i++)
                {
                    loginInfo = new FirefoxLoginInfo();
                    foreach (XmlAttribute item in entryList[i].Attributes)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        SetValueByName(loginInfo, item.Name, item.Value);
                    }
                    _loginInfoRecords.Add(loginInfo);
                }
            }
            else //try parse csv file
            {
                // The file is opened again as plain text; if that fails, both lists stay null.
                isError = false;
                try
                {
                    streamReader = System.IO.File.OpenText(filename);
                }
                catch
                {
                    isError = true;
                }
                if (!isError && streamReader != null)
                {
                    string logInfoStr = streamReader.ReadToEnd();
                    streamReader.Close();
                    if (string.IsNullOrEmpty(logInfoStr))
                    {
                        return;
                    }
                    // CRLF line ends are turned into '\n' first, so no '\r' stays on the last
                    // column value.
                    string[] lineArr = logInfoStr.Replace("\r\n", "\n").Split('\n');
                    if (lineArr == null || lineArr.Length <= 0)
                    {
                        return;
                    }
                    // Counts lines up to the header, and starting at -1 makes the final value the
                    // header's index. With the lines '# comment', header, row, it ends at 1, and
                    // rows are read from index 2.
                    int startIndex = -1;
                    string labelStr = string.Empty;
                    foreach (var item in lineArr)
                    {
                        startIndex++;
                        // Skips empty and '#' comment lines; the first other line is the header.
                        if (string.IsNullOrEmpty(item) || item[0] == '#')
                        {
                            continue;
                        }
                        else
                        {
                            labelStr = item;
                            break;
                        }
                    }
                    if (string.IsNullOrEmpty(labelStr))
                    {
                        return;
                    }
                    // Commas inside a quoted value stay in the value.
                    string[] labelArr = SplitCsvLine(labelStr);
                    if (labelArr == null || labelArr.Length <= 0)
                    {
                        return;
                    }
                    // The lists are made only once a header is found, so a file holding nothing
                    // but comments or blank lines leaves them null.
                    loginInfoFields = new List<string>();
                    _loginInfoRecords = new List<FirefoxLoginInfo>();
                    foreach (var item in labelArr)
                    {
                        loginInfoFields.Add(item);
                    }
                    // A header with no lines after it leaves the record list empty.
                    if (lineArr.Length <= startIndex + 1)
                    {
                        return;
                    }
                    for (int i = startIndex + 1; i < lineArr.Length; i++)
                    {
                        // Blank lines are skipped, such as the empty last element left by a
                        // trailing newline. Lines starting with '#' after the header are not
                        // skipped and are parsed as rows.
                        if (string.IsNullOrEmpty(lineArr[i]))
                        {
                            continue;
                        }
                        string[] valueArr = SplitCsvLine(lineArr[i]);
                        if (valueArr != null && valueArr.Length > 0)
                        {
                            FirefoxLoginInfo loginInfo = new FirefoxLoginInfo();
                            for (int j = 0; j < valueArr.Length; j++)
                            {
                                // Value j is set under header name j. A row with fewer values
                                // leaves the remaining properties unset, and a row with more
                                // values than the header makes loginInfoFields[j] throw.
                                SetValueByName(loginInfo, loginInfoFields[j], valueArr[j]);
                            }
                            _loginInfoRecords.Add(loginInfo);
                        }
                    }
                }
            }
        }
        #endregion

        #region Properties
        public List<String> LoginInfoFields
        {
            get { return loginInfoFields; }
        }
        public List<FirefoxLoginInfo> LoginInfoRecords
        {
            get { return _loginInfoRecords; }
            // The setter replaces the list that Save writes from.
            set { _loginInfoRecords = value; }
        }
        #endregion

        #region Methods
        public void Save(string filename, bool isXml)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }
            // With no file name or no records nothing is written, so an existing file is left as
            // it is.
            if (_loginInfoRecords == null || _loginInfoRecords.Count <= 0)
            {
                return;
            }
            if (isXml)
            {
                XmlDocument xmlDoc = new XmlDocument();
                // Builds the layout the loader reads back: a root element whose first child is
                // entries, which holds one entry per record.
                XmlNode root = xmlDoc.CreateNode(XmlNodeType.Element, "xml", string.Empty);
                XmlNode entries = xmlDoc.CreateNode(XmlNodeType.Element, "entries", string.Empty);
                // The loader does not read back these four attributes on entries; it reads only
                // the attributes on each entry.
                XmlAttribute attri = xmlDoc.CreateAttribute("ext");
                attri.Value = "Password Exporter";
                entries.Attributes.Append(attri);
                attri = xmlDoc.CreateAttribute("extxmlversion");
                attri.Value = "1.1";
                entries.Attributes.Append(attri);
                attri = xmlDoc.CreateAttribute("type");
                attri.Value = "saved";
                entries.Attributes.Append(attri);
                attri = xmlDoc.CreateAttribute("encrypt");
                attri.Value = "false";
                entries.Attributes.Append(attri);
                foreach (var item in _loginInfoRecords)
                {
                    // Records without a password, username or host are left out of the XML. The
                    // CSV branch below checks only password and username, so a record with no host
                    // still reaches the CSV.
                    if (string.IsNullOrEmpty(item.EncryptedPassword) || string.IsNullOrEmpty(item.EncryptedUsername) || string.IsNullOrEmpty(item.Hostname))
                    {
                        continue;
                    }
                    XmlNode entry = xmlDoc.CreateNode(XmlNodeType.Element, "entry", string.Empty);
                    attri = xmlDoc.CreateAttribute("host");
                    attri.Value = item.Hostname;
                    entry.Attributes.Append(attri);
                    attri = xmlDoc.CreateAttribute("user");
                    attri.Value = item.EncryptedUsername;
                    entry.Attributes.Append(attri);
                    attri = xmlDoc.CreateAttribute("password");
                    attri.Value = item.EncryptedPassword;
                    entry.Attributes.Append(attri);
                    attri = xmlDoc.CreateAttribute("formSubmitURL");
                    attri.Value = item.FormSubmitURL;
                    entry.Attributes.Append(attri);
                    attri = xmlDoc.CreateAttribute("httpRealm");
                    attri.Value = item.HttpRealm;
                    entry.Attributes.Append(attri);
                    attri = xmlDoc.CreateAttribute("userFieldName");
                    attri.Value = item.UsernameField;
                    entry.Attributes.Append(attri);
                    attri = xmlDoc.CreateAttribute("passFieldName");
                    attri.Value = item.PasswordField;
                    entry.Attributes.Append(attri);
                    entries.AppendChild(entry);
                }
                root.AppendChild(entries);
                xmlDoc.AppendChild(root);
                // Save replaces any file already at the path.
                xmlDoc.Save(filename);
            }
            else
            {
                // FileMode.Create truncates an existing file.
                FileStream fs = System.IO.File.Open(filename, FileMode.Create);
                StreamWriter w = new StreamWriter(fs);
                // The loader skips this line because it starts with '#', and takes the next line
                // as the header.
                w.WriteLine("# Generated by Password Exporter; Export format 1.1; Encrypted: false");
                StringBuilder sb = new StringBuilder();                
                // The fixed header order must match the value order on each row. A quote inside a
                // value is doubled, so a quote or comma stays in its value.
                sb.AppendFormat("\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\",\"{6}\"", "hostname", "username", "password", "formSubmitURL", "httpRealm", "usernameField", "passwordField");
                w.WriteLine(sb.ToString());
                foreach (var item in _loginInfoRecords)
                {
                    if (string.IsNullOrEmpty(item.EncryptedPassword) || string.IsNullOrEmpty(item.EncryptedUsername))
                    {
                        continue;
                    }
                    StringBuilder sbvalue = new StringBuilder();
                    sbvalue.AppendFormat("\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\",\"{6}\"", new[] { item.Hostname, item.EncryptedUsername, item.EncryptedPassword, item.FormSubmitURL, item.HttpRealm, item.UsernameField, item.PasswordField }
                        .Select(value => (value ?? string.Empty).Replace("\"", "\"\"")).ToArray());
                    w.WriteLine(sbvalue.ToString());
                }
                // Closing the writer first flushes its buffered text into the stream.
                w.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Accepts both the CSV and the XML names for each field.
        /// </summary>
        public string GetValueByName(FirefoxLoginInfo loginInfo, string fieldName)
        {
            // A null loginInfo and an unknown field name both give an empty string.
            if (loginInfo == null)
            {
                return string.Empty;
            }
            if (fieldName == "hostname" || fieldName == "host")
            {
                return loginInfo.Hostname;
            }
            else if (fieldName == "formSubmitURL" || fieldName == "formSubmitURL")
            {
                return loginInfo.FormSubmitURL;
            }
            else if (fieldName == "username" || fieldName == "user")
            {
                return loginInfo.EncryptedUsername;
            }
            else if (fieldName == "password" || fieldName == "password")
            {
                return loginInfo.EncryptedPassword;
            }
            else if (fieldName == "usernameField" || fieldName == "userFieldName")
            {
                return loginInfo.UsernameField;
            }
            else if (fieldName == "passwordField" || fieldName == "passFieldName")
            {
                return loginInfo.PasswordField;
            }
            else if (fieldName == "httpRealm")
            {
                // httpRealm is spelled the same in both formats, so only one name is checked.
                return loginInfo.HttpRealm;
            }
            return string.Empty;
        }

        /// <summary>
        /// Accepts both the CSV and the XML names for each field; other names are ignored.
        /// </summary>
        public void SetValueByName(FirefoxLoginInfo loginInfo, string fieldName, string value)
        {
            // A null record is left alone and no error is raised.
            if (loginInfo == null)
            {
                return;
            }
            if (fieldName == "hostname" || fieldName == "host")
            {
                loginInfo.Hostname = value;
            }
            else if (fieldName == "formSubmitURL" || fieldName == "formSubmitURL")
            {
                loginInfo.FormSubmitURL = value;
            }
            else if (fieldName == "username" || fieldName == "user")
            {
                loginInfo.EncryptedUsername = value;
            }
            else if (fieldName == "password" || fieldName == "password")
            {
                loginInfo.EncryptedPassword = value;
            }
            else if (fieldName == "usernameField" || fieldName == "userFieldName")
            {
                loginInfo.UsernameField = value;
            }
            else if (fieldName == "passwordField" || fieldName == "passFieldName")
            {
                loginInfo.PasswordField = value;
            }
            else if (fieldName == "httpRealm")
            {
                loginInfo.HttpRealm = value;
            }
        }

        /// <summary>
        /// Splits one CSV line on the commas outside quotes. A quoted value loses its quotes and
        /// each doubled quote inside it becomes one.
        /// </summary>
        private static string[] SplitCsvLine(string line)
        {
            List<string> values = new List<string>();
            StringBuilder value = new StringBuilder();
            bool quoted = false;
            // Example: the line "a""b",c gives a"b and c. The first quote opens the value, the
            // doubled quote adds one quote, the next quote closes the value, and the comma outside
            // quotes ends the first value.
            for (int i = 0; i < line.Length; i++)
            {
                // This is checked before the toggle below, so a doubled quote inside a quoted
                // value adds one quote, skips the second, and leaves the quoted state unchanged.
                if (line[i] == '\"' && quoted && i + 1 < line.Length && line[i + 1] == '\"')
                {
                    value.Append('\"');
                    i++;
                }
                else if (line[i] == '\"')
                {
                    // Quote characters are never added to the value. Outside quotes, a pair of
                    // them toggles twice and adds nothing.
                    quoted = !quoted;
                }
                else if (line[i] == ',' && !quoted)
                {
                    values.Add(value.ToString());
                    // Setting Length to 0 clears the builder for the next value.
                    value.Length = 0;
                }
                else
                {
                    value.Append(line[i]);
                }
            }
            // The last value is added after the loop, so an empty line gives one empty value and a
            // trailing comma gives a trailing empty value.
            values.Add(value.ToString());
            return values.ToArray();
        }
        #endregion
    }
}
