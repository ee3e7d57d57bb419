using VelmeTro.BL.Entity;
using System.Collections.Generic;

namespace VelmeTro.DAO.Interfaces
{
    /// <summary>
    /// Attachments are stored and passed as Image entities on insert and update, but listed as
    /// Attachment entities.
    /// </summary>
    public interface IAttachmentDao
    {
        /// <summary>
        /// Update an attachment in the database.
        /// </summary>
        /// <DM>
        ///   <uses>
        ///      <constraint>Attachment must already exist in database</constraint>
        ///   </uses>
        /// </DM>
        /// <param name="attachment">The attachment</param>
        void UpdateAttachment(VelmeTro.BL.Entity.Image attachment);
        /// <summary>
        /// {251907A1-58F6-42d6-9AF3-0E2293A48C02}
        /// Insert a new attachment into the database.
        /// </summary>
        /// <DM>
        /// <uses>
        ///    <constraint>Attachment must not already exist in the database</constraint>
        /// </uses>
        /// </DM>
        /// <param name="image">Attachment object</param>
        string InsertAttachment(Image image);

        /// <summary>
        /// Restore counterpart of InsertAttachment, used when copying data in from a backup.
        /// </summary>
        string InsertAttachmentRestore(Image image);

        /// <summary>
        /// {0DE1FC1E-5AE1-4ded-95D5-4475FBF3C6C8}
        /// GetAll Attachment.
        /// </summary>
        /// <DM>
        ///   <uses>
        ///    <constraint>Attachment must not already exist in database</constraint>
        ///   </uses>
        /// </DM>
        /// <returns>returns List</returns>
        List<Attachment> GetAllAttachment { get; }

        /// <summary>
        /// Reads the attachments from another store, given by its password and connection string,
        /// during restore.
        /// </summary>
        List<Attachment> GetAllAttachments(string password, string strConnect);
    }
}
