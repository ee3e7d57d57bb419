/*
 * Contract for image records: lookup by id, a separate attachment lookup that returns the same
 * Image type, update, insert returning the new id, an insert for restore, and a full listing.
 */
using System.Collections.Generic;
using VelmeTro.BL.Entity;

namespace VelmeTro.DAO.Interfaces
{
    /// <summary>
    /// {92374B10-6FAB-4083-A18E-C4B7AFC8A479}
    /// </summary>
    public interface IImageDao
    {
        Image GetImageById(string id);
        Image GetAttachmentById(string id);
        void UpdateImage(Image image);

        /// <summary>
        /// insert to database
        /// </summary>
        /// <returns>Id image</returns>
        string InsertImage(Image image);
        string InsertImageforRestore(Image image);
        List<Image> GetAllImage();
    }
}
