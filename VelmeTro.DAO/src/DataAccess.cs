using VelmeTro.DAO.Interfaces;

namespace VelmeTro.DAO
{
    /// <summary>
    /// Single static entry point for every data object. The factory is created once, when the class
    /// is first used, and every property below forwards to it.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// {59EA942D-06D9-4C6C-BD75-F6BDF7E80C35}
        /// Class variables for Daofactory.
        /// </summary>
        private static readonly Daofactory Factory = DaoFactories.GetFactory();

        /// <summary>
        /// {BD89B2A7-F888-4d5c-ABE5-5B133724D861}
        /// AccountTypeDao class instance.
        /// </summary>
        public static IAccountTypeDao AccountTypeDao
        {
            // Each property reads the factory on every call, so whether callers share an instance
            // depends on the factory; the SQLite factory returns a new object each time.
            get { return Factory.AccountTypeDao; }
        }

        /// <summary>
        /// {3D6C0170-700F-44f4-9A6D-AA67E943E8A8}
        /// CategoryDao class instance.
        /// </summary>
        public static ICategoryDao CategoryDao
        {
            // Do not cache the result across threads on the assumption that it is a singleton; the
            // SQLite factory hands out a fresh object per read.
            get { return Factory.CategoryDao; }
        }

        /// <summary>
        /// {1B16DA6A-1BCF-4d67-9DCD-612854C8FC22}
        /// AttachmentDao class instance.
        /// </summary>
        public static IAttachmentDao AttachmentDao
        {
            get { return Factory.AttachmentDao; }
        }

        /// <summary>
        /// {E8FF5A4C-9657-4604-9A39-E90063517B4F}
        /// CardTypeDao class instance.
        /// </summary>
        public static ICardTypeDao CardTypeDao
        {
            get { return Factory.CardTypeDao; }
        }

        /// <summary>
        /// {5D0B2578-0A1E-488c-A4A5-E49FDD275E17}
        /// Classic Dao class instance.
        /// </summary>
        public static IClassicDao ClassicDao
        {
            get { return Factory.ClassicDao; }
        }

        /// <summary>
        /// {5FB1625F-E7BE-472a-96B3-46C8CDA09E03}
        /// Classic Template Field Dao class instance.
        /// </summary>
        public static IClassicTemplateFieldDao ClassicTemplateFieldDao
        {
            get { return Factory.ClassicTemplateFieldDao; }
        }

        /// <summary>
        /// {8976E1FF-028B-44B0-A368-06CAE7A078F3}
        /// Currency Dao class instance.
        /// </summary>
        public static ICurrencyDao CurrencyDao
        {
            get { return Factory.CurrencyDao; }
        }

        /// <summary>
        /// {698B0417-9EAF-4094-8C33-C499EF4D427D}
        /// Field Dao class instance.
        /// </summary>
        public static IFieldDao FieldDao
        {
            get { return Factory.FieldDao; }
        }

        /// <summary>
        /// {0BDC729B-84B4-4f0a-BB46-081D15B4B9C9}
        /// FieldType Dao class instance.
        /// </summary>
        public static IFieldTypeDao FieldTypeDao
        {
            get { return Factory.FieldTypeDao; }
        }

        /// <summary>
        /// {2C2D3A2F-6A15-4d09-A3A3-3FB91A864F37}
        /// FireFox Cookie Dao class instance.
        /// </summary>
        public static IFirefoxCookieDao FirefoxCookieDao
        {
            // The SQLite implementation behind this property declares no members of its own.
            get { return Factory.FirefoxCookieDao; }
        }

        /// <summary>
        /// {76670484-A7D0-4bcc-AFF6-29C8B81529E2}
        /// Firefox Loginfo Dao class instance.
        /// </summary>
        public static IFirefoxLoginInfoDao FirefoxLoginInfoDao
        {
            get { return Factory.FirefoxLoginInfoDao; }
        }

        /// <summary>
        /// {C93BDE82-729E-4cfb-A8FE-A581EF810798}
        /// Image Dao clas instance.
        /// </summary>
        public static IImageDao ImageDao
        {
            get { return Factory.ImageDao; }
        }

        /// <summary>
        /// {D99CE688-496B-4e82-85E9-E568B939DB3B}
        /// Setting Dao class instance.
        /// </summary>
        public static ISettingDao SettingDao
        {
            get { return Factory.SettingDao; }
        }

        /// <summary>
        /// {FE351410-B329-437f-8E90-463554E30A5C}
        /// Item Dao clas instance.
        /// </summary>
        public static IItem ItemDao
        {
            // Exposed under the name ItemDao but typed as IItem, which is the item interface's
            // name.
            get { return Factory.ItemDao; }
        }

        /// <summary>
        /// Face Dao class instance.
        /// </summary>
        public static IFaceDao FaceDao
        {
            get { return Factory.FaceDao; }
        }
    }
}
