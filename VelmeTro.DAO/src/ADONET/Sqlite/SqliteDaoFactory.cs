/*
 * Supplies the SQLite implementation for each DAO property it overrides from Daofactory. Every
 * getter builds a new DAO object each time it is read, so callers never share an instance. The DAO
 * classes shown keep no instance state: they hold only static Make delegates and send their work
 * to the static Db helper, so a fresh object per read costs little.
 */
using VelmeTro.DAO.Interfaces;
namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteDaoFactory : Daofactory
    {
        /// <summary>
        /// Two reads of AccountTypeDao give two distinct objects; the same holds for every property
        /// below.
        /// </summary>
        public override IAccountTypeDao AccountTypeDao { get { return new SqliteAcountTypeDao(); } }
        public override ICategoryDao CategoryDao { get { return new SqliteCategoryDao(); } }
        public override IAttachmentDao AttachmentDao { get { return new SqliteAttachmentDao(); } }
        public override ICardTypeDao CardTypeDao { get { return new SqliteCardTypeDao(); } }
        public override IClassicDao ClassicDao { get { return new SqliteClassicDao(); } }
        public override IClassicTemplateFieldDao ClassicTemplateFieldDao { get { return new SqliteClassicTemplateFieldDao(); } }
        public override ICurrencyDao CurrencyDao { get { return new SqliteCurrencyDao(); } }
        public override IFieldDao FieldDao { get { return new SqliteFieldDao(); } }
        public override IFieldTypeDao FieldTypeDao { get { return new SqliteFieldTypeDao(); } }
        /// <summary>
        /// The object returned here declares no members of its own.
        /// </summary>
        public override IFirefoxCookieDao FirefoxCookieDao { get { return new SqliteFirefoxCookieDao(); } }
        public override IFirefoxLoginInfoDao FirefoxLoginInfoDao { get { return new SqliteFirefoxLoginInfoDao(); } }
        public override IImageDao ImageDao { get { return new SqliteImageDao(); } }
        public override ISettingDao SettingDao { get { return new SqliteSettingDao(); } }
        public override IItem ItemDao { get { return new SqliteItemDao(); } }
        public override IFaceDao FaceDao { get { return new SqliteFaceDao(); } }
    }
}
