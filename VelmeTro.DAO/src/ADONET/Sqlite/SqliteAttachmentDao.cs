/*
 * Implements IAttachmentDao by passing each call straight to Db, with no logic, checks or caching
 * of its own.
 */
using VelmeTro.DAO.Interfaces;
using System.Collections.Generic;
using VelmeTro.BL.Entity;
namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteAttachmentDao : IAttachmentDao
    {

        /// <summary>
        /// Takes an Image rather than an Attachment and returns whatever string Db.InsertAttachment
        /// produces.
        /// </summary>
        public string InsertAttachment(VelmeTro.BL.Entity.Image image)
        {
            return Db.InsertAttachment(image);
        }

        public void UpdateAttachment(VelmeTro.BL.Entity.Image attachment)
        {
            Db.UpdateAttachment(attachment);
        }

        /// <summary>
        /// This is a property, so every read makes a fresh call to Db.GetAllAttachments.
        /// </summary>
        public List<VelmeTro.BL.Entity.Attachment> GetAllAttachment
        {
            get { return Db.GetAllAttachments(); }
        }

        /// <summary>
        /// The password and connection string are passed through unchanged.
        /// </summary>
        public List<Attachment> GetAllAttachments(string password, string strConnect)
        {
            return Db.GetAllAttachments(password, strConnect);
        }

        public string InsertAttachmentRestore(Image image)
        {
            return Db.InsertAttachmentRestore(image);
        }
    }
}
