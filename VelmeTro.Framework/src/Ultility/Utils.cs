using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

using Microsoft.Win32;

using VelmeTro.Framework.Log;

namespace VelmeTro.Framework.Ultility
{
    public static class Utils
    {
        public const string ImageExtentionFilter = "(*.bmp, *.gif, *.png, *.ico, *.jpg)|*.bmp;*.jpg;*.gif;*.png;*.ico";

        public static bool IsConnectedToInternet
        {
            get
            {
                bool result = false;
                try
                {
                    // The ping target is the host part of the URITestConnectedToInternet setting;
                    // a missing or invalid setting makes the property return false.
                    Uri uriTestint = new Uri(ConfigurationManager.AppSettings["URITestConnectedToInternet"]);

                    var host = string.Format("{0}", uriTestint.Host);
                    string ip = host;

                    using (Ping ping = new Ping())
                    {
                        // Waits at most 3000 ms; any error or non-success status gives false.
                        PingReply pingreply = ping.Send(ip, 3000);
                        if (pingreply.Status == IPStatus.Success)
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                }
                return result;
            }
        }

        public static string GetRootDomain(string url)
        {
            // Only these suffixes are recognised; any other host is returned unchanged after the
            // scheme and path are removed.
            string[] tldWildcards = { ".co.uk", ".com", ".net", ".org"};

            //remove the scheme
            if (url.IndexOf("//") > -1)
            {
                url = url.Substring(url.IndexOf("//") + 2);
            }
            //remove the path
            if (url.IndexOf("/") > 2)
            {
                url = url.Substring(0, url.IndexOf("/"));
            }

            //parse off all the TLD's that we know about (.com, , etc..)
            for (int length = url.Length; length > 0; length--)
            {
                string possibleExtension = url.Substring(length);
                if (tldWildcards.Any(a => a.Equals(possibleExtension)))
                {
                    string unparsedDomain = url.Substring(0, length);
                    var parts = unparsedDomain.Split(new[] { '.', '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 0)
                    {
                        url = parts.Last() + possibleExtension;
                        break;
                    }
                }
            }

            return url;
        }

        private static string _urlFetchIcon;
        public static string UrlFetchIcon
        {
            get
            {
                return _urlFetchIcon ?? ConfigurationManager.AppSettings["UrlFetchIcon"];
            }

            set
            {
                // Changes only the in-memory setting for this process (the app settings are
                // read-only); nothing is written to the config file.
                _urlFetchIcon = value;
            }
        }
        public static string LockEnabled
        {
            get
            {
                return ConfigurationManager.AppSettings["LockEnabled"];
            }

            set
            {               

                try
                {
                    System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                    // Rewrites the app config file on disk and refreshes appSettings so the next
                    // read sees the new value; all errors are ignored.
                    xml.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                    
                    foreach(System.Xml.XmlElement section in xml.DocumentElement)
                    {
                        if(section.Name.Equals("appSettings"))
                        {
                            foreach(System.Xml.XmlNode setting in section.ChildNodes)
                            {
                              // Assumes each appSettings child is an element whose first attribute
                              // is the key and second is the value; a comment node has no
                              // attributes and throws, and that is swallowed.
                              if(setting.Attributes[0].Value.Equals("LockEnabled"))
                                {
                                setting.Attributes[1].Value=value;
                                break;
                              }
                            }
                        }
                    }

                    xml.Save(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                    ConfigurationManager.RefreshSection("appSettings");
                }
                catch
                {
                }

            }
        }
      
        private static int DEFAULT_MIN_PASSWORD_LENGTH = 8;
        /// <summary>
        /// Default value of max password length.
        /// </summary>
        private static int DEFAULT_MAX_PASSWORD_LENGTH = 10;
        /// <summary>
        /// Define a set of characters that will be used to generate passwords.
        /// There are four major groups of characters: lower case letters, 
        /// upper case letters, numbers, and special characters.
        /// </summary>
        private static string PASSWORD_CHARS_LCASE = "abcdefgijkmnopqrstwxyz";
        private static string PASSWORD_CHARS_UCASE = "ABCDEFGHJKLMNPQRSTWXYZ";
        private static string PASSWORD_CHARS_NUMERIC = "23456789";
        private static string PASSWORD_CHARS_SPECIAL = "*$-+?_&=!%{}/";
        public static bool LockEnabledShow { get; set; }
       

        /// <summary>
        /// Generates a password of 8 to 10 characters.
        /// </summary>
        public static string Generate()
        {
            return Generate(DEFAULT_MIN_PASSWORD_LENGTH, DEFAULT_MAX_PASSWORD_LENGTH);
        }
        public static Image StringToImage(string base64)
        {
            // base64
            byte[] data = Convert.FromBase64String(base64);
            MemoryStream stream = new MemoryStream(data);
            // The stream is not disposed because GDI+ needs it open for the life of the Image.
            return Image.FromStream(stream);
        }
        public static Image BytesToImage(byte[] bytes)
        {
            if (bytes == null)
                return null;
            MemoryStream ms = new MemoryStream(bytes);
            return Image.FromStream(ms);
        }
        public static byte[] ImageToBytes(Image i)
        {
            try
            {
                byte[] result = null;
                using (MemoryStream stream = new MemoryStream())
                {
                    // Always re-encodes as JPEG, so transparency is lost and quality may drop;
                    // returns null on any failure.
                    i.Save(stream, ImageFormat.Jpeg);
                    result = stream.ToArray();
                }
                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Deletes the temp, training and enroll folders in that order; an IOException stops the
        /// rest and is logged, and other exceptions propagate.
        /// </summary>
        public static void DeleteFolder()
        {
            string enrollFolder = Config.Default.FolderEnroll;

            try
            {
                DirectoryInfo dir;
                string tempFolder = Config.Default.TempFolder;
                dir = new DirectoryInfo(tempFolder);
                if (Directory.Exists(tempFolder))
                {
                    dir.Delete(true);
                }

                string trainingFolder = Config.Default.FolderTraining;
                dir = new DirectoryInfo(trainingFolder);
                if (Directory.Exists(trainingFolder))
                {
                    dir.Delete(true);
                }

                dir = new DirectoryInfo(enrollFolder);
                if (Directory.Exists(enrollFolder))
                {
                    dir.Delete(true);
                }
            }
            catch (IOException exp)
            {
                FileLog.Write(exp);
            }
        }
        public static string ImageToString(Image i)
        {
            try
            {
                string result = string.Empty;
                using (MemoryStream stream = new MemoryStream())
                {
                    i.Save(stream, ImageFormat.Jpeg);
                    result = Convert.ToBase64String(stream.ToArray());
                }
                return result;
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// Generates a random password of the exact length.
        /// </summary>
        /// <param name="length">
        ///  Exact password length.
        /// </param>
        /// <returns>
        /// Randomly generated password.
        /// </returns>
        public static string Generate(int length)
        {
            return Generate(length, length);
        }
        /// <summary>
        /// Generates a random password.
        /// </summary>
        /// <param name="minLength">
        /// Minimum password length.
        /// </param>
        /// <param name="maxLength">
        /// Maximum password length.
        /// </param>
        /// <returns>
        /// Randomly generated password.
        /// </returns>
        /// <remarks>
        /// The length of the generated password will be determined at
        /// random. If the provided minimum and maximum lengths are
        /// equal, the length of the generated password will be exactly
        /// as specified.
        /// </remarks>
        public static string Generate(int minLength, int maxLength)
        {
            // Make sure that input parameters are valid.
            if (minLength <= 0 || maxLength <= 0 || minLength > maxLength)
                return null;
            // Create a local array containing supported password characters
            // grouped by types. You can remove character groups from this
            // array, but doing so will weaken the password strength.
            char[][] charGroups = new char[][] 
            {
				PASSWORD_CHARS_LCASE.ToCharArray(),
				PASSWORD_CHARS_UCASE.ToCharArray(),
				PASSWORD_CHARS_NUMERIC.ToCharArray(),
				PASSWORD_CHARS_SPECIAL.ToCharArray()
			};
            // Use this array to track the number of unused characters in each
            // character group.
            int[] charsLeftInGroup = new int[charGroups.Length];
            // Initially, all characters in each group are not used.
            int i;
            for (i = 0; i < charsLeftInGroup.Length; i++)
                charsLeftInGroup[i] = charGroups[i].Length;
            // Use this array to track (iterate through) unused character groups.
            int[] leftGroupsOrder = new int[charGroups.Length];
            // Initially, all character groups are not used.
            int j;
            for (j = 0; j < leftGroupsOrder.Length; j++)
                leftGroupsOrder[j] = j;
            // All random choices come from a cryptographic random number generator.
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            // This array will hold password characters.
            char[] password = null;
            // Allocate appropriate memory for the password.
            if (minLength < maxLength)
                password = new char[NextRandom(rng, minLength, maxLength + 1)];
            else
                password = new char[minLength];
            // Index of the next character to be added to password.
            int nextCharIdx;
            // Index of the next character group to be processed.
            int nextGroupIdx;
            // Index which will be used to track not processed character groups.
            int nextLeftGroupsOrderIdx;
            // Index of the last non-processed character in a group.
            int lastCharIdx;
            // Index of the last non-processed group.
            int lastLeftGroupsOrderIdx = leftGroupsOrder.Length - 1;
            // Generate password characters one at a time.
            for (int passwordIdx = 0; passwordIdx < password.Length; passwordIdx++)
            {
                // If only one character group remained unprocessed, process it;
                // otherwise, pick a random character group from the unprocessed
                // group list. To allow a special character to appear in the
                // first position, increment the second parameter of the Next
                // function call by one, i.e. lastLeftGroupsOrderIdx + 1.
                if (lastLeftGroupsOrderIdx == 0)
                    nextLeftGroupsOrderIdx = 0;
                else
                    nextLeftGroupsOrderIdx = NextRandom(rng, 0,
                                                        lastLeftGroupsOrderIdx);
                // Get the actual index of the character group, from which we will
                // pick the next character.
                nextGroupIdx = leftGroupsOrder[nextLeftGroupsOrderIdx];
                // Get the index of the last unprocessed characters in this group.
                lastCharIdx = charsLeftInGroup[nextGroupIdx] - 1;
                // If only one unprocessed character is left, pick it; otherwise,
                // get a random character from the unused character list.
                if (lastCharIdx == 0)
                    nextCharIdx = 0;
                else
                    nextCharIdx = NextRandom(rng, 0, lastCharIdx + 1);
                // Add this character to the password.
                password[passwordIdx] = charGroups[nextGroupIdx][nextCharIdx];
                // If we processed the last character in this group, start over.
                if (lastCharIdx == 0)
                    charsLeftInGroup[nextGroupIdx] =
                                              charGroups[nextGroupIdx].Length;
                // There are more unprocessed characters left.
                else
                {
                    // Swap processed character with the last unprocessed character
                    // so that we don't pick it until we process all characters in
                    // this group.
                    if (lastCharIdx != nextCharIdx)
                    {
                        char temp = charGroups[nextGroupIdx][lastCharIdx];
                        charGroups[nextGroupIdx][lastCharIdx] =
                                    charGroups[nextGroupIdx][nextCharIdx];
                        charGroups[nextGroupIdx][nextCharIdx] = temp;
                    }
                    // Decrement the number of unprocessed characters in
                    // this group.
                    charsLeftInGroup[nextGroupIdx]--;
                }
                // If we processed the last group, start all over.
                if (lastLeftGroupsOrderIdx == 0)
                    lastLeftGroupsOrderIdx = leftGroupsOrder.Length - 1;
                // There are more unprocessed groups left.
                else
                {
                    // Swap processed group with the last unprocessed group
                    // so that we don't pick it until we process all groups.
                    if (lastLeftGroupsOrderIdx != nextLeftGroupsOrderIdx)
                    {
                        int temp = leftGroupsOrder[lastLeftGroupsOrderIdx];
                        leftGroupsOrder[lastLeftGroupsOrderIdx] =
                                    leftGroupsOrder[nextLeftGroupsOrderIdx];
                        leftGroupsOrder[nextLeftGroupsOrderIdx] = temp;
                    }
                    // Decrement the number of unprocessed groups.
                    lastLeftGroupsOrderIdx--;
                }
            }
            //Dispose to free memory

            if (rng != null)
            {
                rng.Dispose();
            }

            // Convert password characters into a string and return the result.
            return new string(password);
        }

        // Returns a uniformly distributed random value in [minValue, maxValue).
        private static int NextRandom(RNGCryptoServiceProvider rng, int minValue, int maxValue)
        {
            // Rejection sampling avoids modulo bias: with range 3, values at or above limit =
            // 4294967295 - 0 are redrawn, so each remainder is equally likely.
            if (maxValue <= minValue)
                return minValue;
            uint range = (uint)(maxValue - minValue);
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] bytes = new byte[4];
            uint value;
            do
            {
                rng.GetBytes(bytes);
                value = BitConverter.ToUInt32(bytes, 0);
            }
            while (value >= limit);
            return minValue + (int)(value % range);
        }

        public static string FormatImageId(string text)
        {
            return "CAT_" + text + "_IMG";
        }

        public static string DefaultFirefoxMappingField(string leftFieldName, List<string> rightFieldNameList)
        {
            // Both an empty candidate list and an empty name fall back to the first default URL
            // mapping.
            if ((rightFieldNameList == null) || (rightFieldNameList.Count <= 0))
                return Constant.DefaultMappingRightURL[0];
            if (string.IsNullOrEmpty(leftFieldName))
                return Constant.DefaultMappingRightURL[0];
            //check default mapping
            bool isFound = false;
            foreach(string leftName in Constant.DefaultMappingLeftURL)
            {
                if(leftFieldName==leftName)
                {
                    isFound = true;
                    break;
                }
            }
            if(isFound)
            {
                // The order of the default right-hand lists decides which candidate wins, not the
                // order of rightFieldNameList.
                foreach (string rightName in Constant.DefaultMappingRightURL)
                {
                    foreach (string key in rightFieldNameList)
                    {
                        if (rightName == key)
                        {
                            return key;
                        }
                    }
                }

                return Constant.DefaultMappingRightURL[0];
            }

            foreach (string leftName in Constant.DefaultMappingLeftUsername)
            {
                if (leftFieldName == leftName)
                {
                    isFound = true;
                    break;
                }
            }
            if (isFound)
            {
                foreach (string rightName in Constant.DefaultMappingRightUsername)
                {
                    foreach (string key in rightFieldNameList)
                    {
                        if (rightName == key)
                        {
                            return key;
                        }
                    }
                }

                return Constant.DefaultMappingRightUsername[0];
            }
            foreach (string leftName in Constant.DefaultMappingLeftPassword)
            {
                if (leftFieldName == leftName)
                {
                    isFound = true;
                    break;
                }
            }
            if (isFound)
            {
                foreach (string rightName in Constant.DefaultMappingRightPassword)
                {
                    foreach (string key in rightFieldNameList)
                    {
                        if (rightName == key)
                        {
                            return key;
                        }
                    }
                }

                return Constant.DefaultMappingRightPassword[0];
            }
            return Constant.DefaultMappingRightURL[0];
        }

        public static string CutString(string head, int length)
        {
            try
            {
                if (!string.IsNullOrEmpty(head))
                {
                    string text = head.Replace("\r\n", " ").Replace("\n", " ");
                    if (text == "?")
                        return String.Empty;
                    if (text.Length < length)
                    {
                        return text;
                    }
                    text = text.Substring(0, length);
                    // Cuts back to the last space so no word is split; with no space, LastIndexOf
                    // returns -1 and the catch returns a hard cut of length characters.
                    text = text.Substring(0, text.LastIndexOf(" "));
                    text = text + "...";
                    return text;
                }
                else
                {
                    return String.Empty;
                }
            }
            catch
            {
                // This can throw again when head is shorter than length or is null.
                return head.Substring(0, length);
            }
        }
    }
}
