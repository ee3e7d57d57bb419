/*
 * Defines a byte-count-and-pointer structure for native interop and a set of regular-expression
 * patterns for checking phone numbers, emails, passwords, usernames and URLs.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;

using System.Text.RegularExpressions;
using System.Security.Principal;
using System.Management;
using System.Security.AccessControl;

namespace VelmeTro.Framework.Ultility
{
    /// <summary>
    /// The fields stay in declaration order, so cbData holds the byte count and pbData points to
    /// those bytes in native memory.
    /// </summary>
    internal struct CryptDataBlob
    {
        public int cbData;
        public IntPtr pbData;
    }

    #region .: Wise Regex Implementation :.
    /// <summary>
    /// Description: Wise Regex Implementation
    /// </summary>
    public static class VelmeTroRegex
    {
        /// <summary>
        /// Not anchored, so it also matches a phone number inside longer text.
        /// </summary>
        public const string Phone = @"((\+\d{1,3}(-| )?\(?\d\)?(-| )?\d{1,3})|(\(?\d{2,3}\)?))(-| )?(\d{3,4})(-| )?(\d{4})(( x| ext)\d{1,5}){0,1}";
        public const string Email = @"^(?("")("".+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$";
        /// <summary>
        /// Anchored, so the whole string must be 8 to 128 of the listed characters, spaces
        /// included.
        /// </summary>
        public const string Password = @"^[A-Za-z0-9@%+\\/'`~!#$^?:.(){}\[\]\-_*&|,>< ]{8,128}$";
        /// <summary>
        /// Anchored: 7 to 30 letters, digits, underscores, at signs or dots.
        /// </summary>
        public const string Username = @"^[a-zA-Z0-9_@.]{7,30}$";
        public const string Url = @"^(ht|f)tp(s?)\:\/\/[0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*(:(0-9)*)*(\/?)([a-zA-Z0-9\-\.\?\,\'\/\\\+&amp;%\$#_]*)?";
    }
    #endregion

}
