using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace VelmeTro.Framework
{
    /// <summary>
    /// A stable identifier of this computer: the SHA-1 hex of the machine name and the physical
    /// address of the first network adapter that has one.
    /// </summary>
    public static class FingerPrint
    {
        public static string Value()
        {
            string mac = string.Empty;
            try
            {
                mac = NetworkInterface.GetAllNetworkInterfaces()
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .FirstOrDefault(a => !string.IsNullOrEmpty(a) && a.Trim('0').Length > 0) ?? string.Empty;
            }
            catch
            {
            }

            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + mac));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}
