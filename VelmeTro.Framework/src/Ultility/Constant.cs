/*
 * Default label lists for mapping fields between two sides. The Left lists hold display labels for
 * username, password and URL. The Right lists hold the field names that FirefoxClient's
 * GetValueByName accepts for the same properties. All the lists are public, static and can be
 * changed at run time.
 */
using System;
using System.Collections.Generic;

namespace VelmeTro.Framework.Ultility
{
    public class Constant
    {
        public static List<String> DefaultMappingLeftUsername = new List<String> { "Username", "Username/Email", "Account Number", "Member Number", "Number" };
        public static List<String> DefaultMappingLeftPassword = new List<String> { "Password", "Code/Password", "Member PIN/Password", "PIN/Password" };
        public static List<String> DefaultMappingLeftURL = new List<String> { "URL/Link", "Bank URL", "URL" };
        public static List<String> DefaultMappingRightUsername = new List<String> { "username", "user" };
        public static List<String> DefaultMappingRightPassword = new List<String> { "password" };
        public static List<String> DefaultMappingRightURL = new List<String> { "hostname", "host", "formSubmitURL" };
    }
}
