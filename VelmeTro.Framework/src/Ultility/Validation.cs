/*
 * Checks user input and import files against fixed formats. Each IsValid method tests one kind of
 * string against a regular expression that is built on the first call and kept in a static field,
 * and returns false for null or empty input. FieldValidation instead throws an exception whose
 * message is a code for the failed rule, choosing the check by a field-type string.
 * ValidateFileFoxFile tries to read a file as XML and falls back to a comma-separated text layout.
 */
using System;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;

namespace VelmeTro.Framework.Ultility
{
    public class Validation
    {
        // Validates an username.
        private static Regex _validateUsername;
        // Validates a password.
        private static Regex _validatePassword;
        // Validates an e-mail address.
        private static Regex _validateEmail;

        private static Regex _validateMobile;
        private static Regex _validateUrl;

        /// <summary>
        /// Accepts 7 to 30 characters drawn only from ASCII letters, digits, underscore, at sign
        /// and dot: "john_doe" (8) passes, "jdoe" (4) and "john doe" (space) fail.
        /// </summary>
        public static bool IsValidUsername(string username)
        {
            if (string.IsNullOrEmpty(username))
            {
                return false;
            }
            if (_validateUsername == null)
            {
                _validateUsername = new Regex("^[a-zA-Z0-9_@.]{7,30}$");
            }
            return _validateUsername.IsMatch(username);
        }

        /// <summary>
        /// Accepts 8 to 128 characters from a fixed ASCII set that includes letters, digits, space
        /// and common punctuation; "Abc 1234" passes, while "abc1234" (7 characters) or any string
        /// with a tab or a non-ASCII letter fails.
        /// </summary>
        public static bool IsValidPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return false;
            }
            if (_validatePassword == null)
            {
                _validatePassword = new Regex(@"^[A-Za-z0-9@%+\\/'`~!#$^?:.(){}\[\]\-_*&|,>< ]{8,128}$");
            }
            return _validatePassword.IsMatch(password);
        }
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }
            if (_validateEmail == null)
            {
                _validateEmail = new Regex(@"^(?(\"")(\"".+?\""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$");
            }
            return _validateEmail.IsMatch(email);
        }

        /// <summary>
        /// Takes a +country part or a 2-3 digit area code in optional parentheses, then 3-4 and 4
        /// digits with optional hyphens or spaces, and an optional " x" or " ext" extension of up
        /// to 5 digits; "(555) 123-4567 x12" passes.
        /// </summary>
        public static bool IsValidMobile(string mobile)
        {
            if (string.IsNullOrEmpty(mobile))
            {
                return false;
            }
            if (_validateMobile == null)
            {
                // Anchored, so the whole value must be phone-shaped; "call 555-123-4567 now" fails.
                _validateMobile = new Regex(@"^((\+\d{1,3}(-| )?\(?\d\)?(-| )?\d{1,3})|(\(?\d{2,3}\)?))(-| )?(\d{3,4})(-| )?(\d{4})(( x| ext)\d{1,5}){0,1}$");
            }
            return _validateMobile.IsMatch(mobile);
        }

        public static bool IsValidUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            if (_validateUrl == null)
            {
                _validateUrl = new Regex(@"^(ht|f)tp(s?)\:\/\/[0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*(:(0-9)*)*(\/?)([a-zA-Z0-9\-\.\?\,\'\/\\\+&amp;%\$#_]*)?");
            }
            return _validateUrl.IsMatch(url);
        }

        /// <summary>
        /// Returns true or throws a System.Exception whose message is a code such as INFO_IS_EMAIL.
        /// The type is matched by exact string, so any type other than FIELD_TYPE_9, 3, 8 or 4 gets
        /// only the mandatory check.
        /// </summary>
        public static bool FieldValidation(string value, string type, bool isMandatory)
        {
            // A missing mandatory value throws before any type check; a missing optional value
            // skips every check below.
            if (isMandatory && string.IsNullOrEmpty(value))
            {
                throw new System.Exception("INFO_IS_REQUIRED");
            }
            if ((type == "FIELD_TYPE_9") && (!string.IsNullOrEmpty(value)))
            {
                if (!IsValidUrl(value))
                {
                    throw new System.Exception("INFO_IS_URL");
                }
            }

            if ((type == "FIELD_TYPE_3") && (!string.IsNullOrEmpty(value)))
            {
                string pattern = @"^(?(\"")(\"".+?\""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$";
                // Same e-mail pattern as IsValidEmail, but case-insensitive and built anew on each
                // call instead of cached.
                Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
                if (!regex.IsMatch(value))
                {
                    throw new System.Exception("INFO_IS_EMAIL");
                }
            }

            if ((type == "FIELD_TYPE_8") && (!string.IsNullOrEmpty(value)))
            {
                // Requires at least two characters, starting and ending with a digit, with word
                // characters, dots or hyphens between: "1.5" and "1a2" pass, "7" and "1.5a" fail.
                string pattern = @"^[0-9][\w\.-]*[0-9]$";
                Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
                if (!regex.IsMatch(value))
                {
                    throw new System.Exception("INFO_IS_NUMBER");
                }
            }
            if ((type == "FIELD_TYPE_4") && (!string.IsNullOrEmpty(value)))
            {
                // The IsValidMobile pattern without its anchors, so a longer string containing a
                // phone number also passes.
                string pattern = @"((\+\d{1,3}(-| )?\(?\d\)?(-| )?\d{1,3})|(\(?\d{2,3}\)?))(-| )?(\d{3,4})(-| )?(\d{4})(( x| ext)\d{1,5}){0,1}";
                Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
                if (!regex.IsMatch(value))
                {
                    throw new System.Exception("INFO_IS_PHONE_NUMBER");
                }
            }
            return true;
        }

        // Returns true if the file is a valid xml or text password export, otherwise false.
        public static bool ValidateFileFoxFile(string filename)
        {

            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }
            XmlDocument xmldoc = new XmlDocument();
            bool isXml = true;
            StreamReader sr = null;
            bool isRead = false;
            // Any failure here, whether the file cannot be opened or its text is not well-formed
            // XML, sends the file to the text checks below instead of rejecting it.
            try
            {
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                StreamReader reader = new StreamReader(fs);
                string xml = reader.ReadToEnd();
                reader.Close();
                fs.Close();
                xmldoc.LoadXml(xml);

            }
            catch
            {
                isXml = false;
            }
            if (isXml)
            {
                // The root must be named "xml" with exactly one child, "entries", carrying four
                // attributes in the order ext, extxmlversion, type, encrypt and at least one
                // child; attributes are checked by position, so the right names in another order
                // fail.
                XmlElement root = xmldoc.DocumentElement;
                if (root == null)
                {
                    return false;
                }
                if (root.Name != "xml")
                {
                    return false;
                }

                XmlNodeList childNodes = root.ChildNodes;
                if (childNodes == null || childNodes.Count != 1)
                {
                    return false;
                }

                XmlNode entries = childNodes[0];
                if (entries.Name != "entries")
                {
                    return false;
                }

                if (entries.Attributes == null)
                {
                    return false;
                }
                if (entries.Attributes.Count != 4)
                {
                    return false;
                }
                if (entries.Attributes[0].Name != "ext")
                {
                    return false;
                }

                if (entries.Attributes[1].Name != "extxmlversion")
                {
                    return false;
                }

                if (entries.Attributes[2].Name != "type")
                {
                    return false;
                }

                if (entries.Attributes[3].Name != "encrypt")
                {
                    return false;
                }

                if (entries.ChildNodes == null || entries.ChildNodes.Count <= 0)
                {
                    return false;
                }

                // Every child must be an empty "entry" element with exactly seven attributes in
                // the order host, user, password, formSubmitURL, httpRealm, userFieldName,
                // passFieldName; one wrong child rejects the whole file.
                foreach (XmlNode entry in entries.ChildNodes)
                {
                    if (entry.Name != "entry")
                    {
                        return false;
                    }
                    if (entry.Attributes == null)
                    {
                        return false;
                    }
                    if (entry.Attributes.Count != 7)
                    {
                        return false;
                    }
                    if (entry.Attributes[0].Name != "host")
                    {
                        return false;
                    }

                    if (entry.Attributes[1].Name != "user")
                    {
                        return false;
                    }

                    if (entry.Attributes[2].Name != "password")
                    {
                        return false;
                    }

                    if (entry.Attributes[3].Name != "formSubmitURL")
                    {
                        return false;
                    }

                    if (entry.Attributes[4].Name != "httpRealm")
                    {
                        return false;
                    }

                    if (entry.Attributes[5].Name != "userFieldName")
                    {
                        return false;
                    }
                    if (entry.Attributes[6].Name != "passFieldName")
                    {
                        return false;
                    }

                    if (entry.ChildNodes != null
                        && entry.ChildNodes.Count > 0)
                    {
                        return false;
                    }
                }
            }
            else
            {
                //validate txt
                isRead = false;
                try
                {
                    sr = File.OpenText(filename);
                }
                catch
                {
                    // A file that cannot be opened is not a valid export.
                    return false;
                }
                if (!isRead)
                {
                    string text = sr.ReadToEnd();
                    sr.Close();
                    if (string.IsNullOrEmpty(text))
                    {
                        return false;
                    }
                    // Lines are split on '\n' alone, so with "\r\n" endings each line but the last
                    // keeps a trailing '\r'; that is why header columns are trimmed of '\r' before
                    // their optional double quotes are removed.
                    string[] dataRow = text.Split('\n');
                    if (dataRow == null || dataRow.Length <= 1)
                    {
                        return false;
                    }
                    #region validate info
                    string firstLine = dataRow[0];
                    if (string.IsNullOrEmpty(firstLine))
                    {
                        return false;
                    }
                    if (firstLine[0] != '#')
                    {
                        return false;
                    }

                    string headerLine = dataRow[1];
                    if (string.IsNullOrEmpty(headerLine))
                    {
                        return false;
                    }
                    // The header needs exactly seven comma-separated names in order hostname,
                    // username, password, formSubmitURL, httpRealm, usernameField, passwordField.
                    string[] dataCol = headerLine.Split(',');
                    if (dataCol == null || dataCol.Length != 7)
                    {
                        return false;
                    }
                    string col = dataCol[0].Trim('\r');
                    if (col.Trim('\"') != "hostname")
                    {
                        return false;
                    }
                    col = dataCol[1].Trim('\r');
                    if (col.Trim('\"') != "username")
                    {
                        return false;
                    }
                    col = dataCol[2].Trim('\r');
                    if (col.Trim('\"') != "password")
                    {
                        return false;
                    }
                    col = dataCol[3].Trim('\r');
                    if (col.Trim('\"') != "formSubmitURL")
                    {
                        return false;
                    }
                    col = dataCol[4].Trim('\r');
                    if (col.Trim('\"') != "httpRealm")
                    {
                        return false;
                    }
                    col = dataCol[5].Trim('\r');
                    if (col.Trim('\"') != "usernameField")
                    {
                        return false;
                    }
                    col = dataCol[6].Trim('\r');
                    if (col.Trim('\"') != "passwordField")
                    {
                        return false;
                    }
                    // Requires a line break after the header. With exactly three elements the loop
                    // sees only the empty last one, so "#x\n" plus a valid header and "\n" passes
                    // with no data rows.
                    if (dataRow.Length <= 2)
                    {
                        return false;
                    }
                    // Rows between the header and the last element must be non-empty with exactly
                    // seven comma-separated fields, and the last element must be empty, so the
                    // file must end with a newline. For "#x\nHEADER\nROW\n", "ROW" is checked and
                    // "" ends it; without the final newline "ROW" would be last and rejected.
                    for (int i = 2; i < dataRow.Length; i++)
                    {
                        if (i < dataRow.Length - 1)
                        {
                            if (string.IsNullOrEmpty(dataRow[i]))
                            {
                                return false;
                            }
                            dataCol = dataRow[i].Split(',');
                            if (dataCol == null || dataCol.Length != 7)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(dataRow[i]))
                            {
                                return false;
                            }
                        }

                    }
                    #endregion
                }
            }
            return true;
        }
    }
}
