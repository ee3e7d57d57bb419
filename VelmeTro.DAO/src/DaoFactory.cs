/*
 * Declares the abstract factory that hands out one data-access object per entity kind. A concrete
 * subclass decides which implementation each property returns, so callers depend only on the
 * interfaces.
 */
using VelmeTro.BL.Entity;
using VelmeTro.DAO.Interfaces;

namespace VelmeTro.DAO
{
    public abstract class Daofactory
    {
        public abstract IAccountTypeDao AccountTypeDao { get; }
        public abstract ICategoryDao CategoryDao { get; }
        public abstract IAttachmentDao AttachmentDao { get; }
        public abstract ICardTypeDao CardTypeDao { get; }
        public abstract IClassicDao ClassicDao { get; }
        public abstract IClassicTemplateFieldDao ClassicTemplateFieldDao { get; }
        public abstract ICurrencyDao CurrencyDao { get; }
        public abstract IFieldDao FieldDao { get; }
        public abstract IFieldTypeDao FieldTypeDao { get; }
        public abstract IFirefoxCookieDao FirefoxCookieDao { get; }
        public abstract IFirefoxLoginInfoDao FirefoxLoginInfoDao { get; }
        public abstract IImageDao ImageDao { get; }
        public abstract ISettingDao SettingDao { get; }
        /// <summary>
        /// Unlike the other properties, this one is typed as IItem rather than an interface ending
        /// in Dao.
        /// </summary>
        public abstract IItem ItemDao { get; }
        public abstract IFaceDao FaceDao { get; }
    }
}
