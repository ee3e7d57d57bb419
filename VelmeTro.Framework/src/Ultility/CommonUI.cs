/*
 * Installs the certificates from a PFX byte buffer into the current user's personal (MY)
 * certificate store through crypt32 calls, and supplies equality comparers for entity types,
 * usable wherever an IEqualityComparer is taken. Install copies the managed bytes into unmanaged
 * memory, imports them into a temporary store, copies each certificate from it into MY, and closes
 * every opened handle in its finally block. The comparers identify entities by Id; Field also
 * matches Value, and Item and Category also match LastModified after ConvertUtility.ToDateTime.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using VelmeTro.BL.Entity;
using VelmeTro.Framework.Log;

namespace VelmeTro.Framework.Ultility
{
    #region Apply for Application

    /// <summary>
    /// Thin wrapper over crypt32; its one public entry point is Install.
    /// </summary>
    public static class PfxService
    {
        #region DLL Import

        /// <summary>
        /// Import flag passed to PFXImportCertStore so the keys are placed in the current user's
        /// key set.
        /// </summary>
        private const uint CryptUserKeyset = 0x00001000;
        /// <summary>
        /// Equals 65536; chosen as the CertOpenStore flag so the MY store opened is the current
        /// user's.
        /// </summary>
        private const uint CertSystemStoreCurrentUser = (1 << 16);
        /// <summary>
        /// Provider number handed to CertOpenStore as a pointer-sized value, selecting a system
        /// store opened by name.
        /// </summary>
        private const int CertStoreProvSystemW = 10;
        private const int CertStoreAddNew = 1;
        /// <summary>
        /// Disposition for CertAddCertificateContextToStore: a matching certificate already in MY
        /// is replaced instead of a second copy being added.
        /// </summary>
        private const int CertStoreAddReplaceExisting = 3;
        private const string MyStore = "MY";
        private const string RootStore = "ROOT";
        private const uint CertFindSubjectStr = 524295U;
        private const uint CertKeyProvInfoPropId = 2U;
        private const uint CertStoreReadonlyFlag = 32768U;
        private const uint CertStoreOpenExistingFlag = 16384U;
        private const uint CertSystemStoreCurrentService = 3U;
        private const uint CertSystemStoreLocalMachine = 131072U;
        private const uint CertSystemStoreMysuserMachine = 65536U;
        private const int CertStoreProvLmSystemStore = 10;

        [DllImport("crypt32.dll", SetLastError = true)]
        static extern bool
            PFXIsPFXBlob(ref CryptDataBlob pPfx);

        [DllImport("crypt32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr CertOpenStore(IntPtr lpszStoreProvider,
                                           Int32 dwMsgAndCertEncodingType, IntPtr hCryptProv, uint dwFlags,
                                           string pvPara);

        [DllImport("crypt32.dll", SetLastError = true)]
        static extern Int32 CertAddCertificateContextToStore(IntPtr hCertStore,
                                                             IntPtr pCertContext, Int32 dwAddDisposition,
                                                             IntPtr ppStoreContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        static extern IntPtr CertEnumCertificatesInStore
            (IntPtr hCertStore, IntPtr pPrevCertContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        static extern bool CertCloseStore(IntPtr hCertStore, uint dwFlags);

        [DllImport("crypt32.dll", SetLastError = true)]
        static extern bool CertFreeCertificateContext(IntPtr hCertStore);

        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern IntPtr PFXImportCertStore(
            ref CryptDataBlob pPfx,
            [MarshalAs(UnmanagedType.LPWStr)] string szPassword,
            uint dwFlags);

        #endregion DLL Import

        #region Install PFX

        /// <summary>
        /// Failures do not reach the caller: a failed import or store open returns silently, and
        /// exceptions are logged through FileLog and swallowed. A null pfxBuffer throws at .Length
        /// and is logged the same way.
        /// </summary>
        public static void Install(byte[] pfxBuffer, string password)
        {
            IntPtr hStoreMy = IntPtr.Zero;
            IntPtr hStorePkeyMy = IntPtr.Zero;
            IntPtr hStoreCertContext = IntPtr.Zero;
            IntPtr hProvOfPersistentKey = IntPtr.Zero;

            try
            {
                var pfxBlob = new CryptDataBlob();
                pfxBlob.cbData = pfxBuffer.Length;
                // Unmanaged copy is needed because the native blob takes a raw pointer; it is
                // released on both the failure and success paths below.
                pfxBlob.pbData = Marshal.AllocHGlobal(pfxBuffer.Length);

                Marshal.Copy(pfxBuffer, 0, pfxBlob.pbData, pfxBuffer.Length);

                PFXIsPFXBlob(ref pfxBlob);

                // No CRYPT_EXPORTABLE to prevent others from using the private key
                hStorePkeyMy = PFXImportCertStore(ref pfxBlob, password, CryptUserKeyset);
                // Drops only this method's reference to the password after import; the caller's
                // string is unaffected.
                password = null;

                // PFXImportCertStore returns zero when the import fails, for example on a wrong
                // password or data that is not PFX; nothing is installed in that case.
                if (hStorePkeyMy == IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pfxBlob.pbData);
                    return;
                }

                Marshal.FreeHGlobal(pfxBlob.pbData);

                // Add the certificate to the user's personal 
                // store (My).
                hStoreMy = CertOpenStore(new IntPtr(CertStoreProvSystemW),
                                         0,
                                         IntPtr.Zero,
                                         CertSystemStoreCurrentUser,
                                         MyStore);

                // If MY cannot be opened, the imported temporary store is still closed by the
                // finally block.
                if (hStoreMy == IntPtr.Zero)
                {
                    return;
                }

                // Each call takes the previous context, which the API frees, and returns the next
                // one; the loop stops when it returns zero, so the variable is zero after a normal
                // run and the free in finally only acts if an exception stopped the loop mid-way.
                while ((hStoreCertContext = CertEnumCertificatesInStore(hStorePkeyMy, hStoreCertContext))
                       != IntPtr.Zero)
                {
                    // Add the certificate to the MY store
                    CertAddCertificateContextToStore(hStoreMy, hStoreCertContext, CertStoreAddReplaceExisting,
                                                     IntPtr.Zero);
                }
            }
            catch (System.Exception ex)
            {
                // Handle Exception                 
                FileLog.Write(ex);
            }
            finally
            {
                if (hProvOfPersistentKey != IntPtr.Zero)
                    Marshal.FreeHGlobal(hProvOfPersistentKey);

                // The certificate context is freed before its store is closed.
                if (hStoreCertContext != IntPtr.Zero)
                    CertFreeCertificateContext(hStoreCertContext);

                if (hStorePkeyMy != IntPtr.Zero)
                    CertCloseStore(hStorePkeyMy, 0);

                if (hStoreMy != IntPtr.Zero)
                    CertCloseStore(hStoreMy, 0);
            }
        }

        #endregion Install PFX
    }

    #endregion

    #region Field

    /// <summary>
    /// Two fields are equal only when both Id and Value match.
    /// </summary>
    public class FieldCompare : IEqualityComparer<Field>
    {
        public bool Equals(Field x, Field y)
        {
            return x.Id == y.Id && x.Value == y.Value;
        }

        public int GetHashCode(Field obj)
        {
            // XOR of both hashes keeps the contract with Equals, since equal fields share Id and
            // Value and therefore hash alike.
            return obj.Id.GetHashCode() ^ obj.Value.GetHashCode();
        }
    }
    #endregion

    #region Item

    /// <summary>
    /// Items are equal when Id matches and both LastModified values convert to the same DateTime,
    /// so an item with a changed modification time counts as different.
    /// </summary>
    public class ItemCompare : IEqualityComparer<Item>
    {
        public bool Equals(Item x, Item y)
        {
            return x.Id == y.Id
                   && (ConvertUtility.ToDateTime(x.LastModified) == ConvertUtility.ToDateTime(y.LastModified));
        }

        public int GetHashCode(Item obj)
        {
            // The Id alone, so equal times written in different formats hash alike.
            return obj.Id.GetHashCode();
        }
    }
    #endregion Item

    #region Category

    /// <summary>
    /// Same rule as ItemCompare: same Id and equal converted LastModified.
    /// </summary>
    public class CategoryCompare : IEqualityComparer<Category>
    {
        public bool Equals(Category x, Category y)
        {
            return x.Id == y.Id
                   && (ConvertUtility.ToDateTime(x.LastModified) == ConvertUtility.ToDateTime(y.LastModified));
        }

        public int GetHashCode(Category obj)
        {
            // Id alone keeps equal categories in one hash bucket regardless of how their time text
            // is written.
            return obj.Id.GetHashCode();
        }
    }
    #endregion Category

    #region Attachment

    /// <summary>
    /// Identity by Id only; any other differences between two attachments are ignored.
    /// </summary>
    public class AttachmentCompare : IEqualityComparer<Attachment>
    {
        public bool Equals(Attachment x, Attachment y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(Attachment obj)
        {
            return obj.Id.GetHashCode();
        }
    }
    #endregion Attachment

    #region Classic Template

    /// <summary>
    /// Identity by Id only, with the hash taken from the same Id.
    /// </summary>
    public class ClassicCompare : IEqualityComparer<Classic>
    {
        public bool Equals(Classic x, Classic y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(Classic obj)
        {
            return obj.Id.GetHashCode();
        }
    }
    #endregion Classic Template

    #region Classic Template Field

    /// <summary>
    /// Identity by Id only, with the hash taken from the same Id.
    /// </summary>
    public class ClassicTemplateFieldCompare : IEqualityComparer<ClassicTemplateField>
    {
        public bool Equals(ClassicTemplateField x, ClassicTemplateField y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(ClassicTemplateField obj)
        {
            return obj.Id.GetHashCode();
        }
    }
    #endregion Classic Template Field
}
