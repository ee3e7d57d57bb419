using System.Collections.Generic;
using VelmeTro.BL.Entity;

namespace VelmeTro.DAO.Interfaces
{
    /// <summary>
    /// Face records, addressed by string id.
    /// </summary>
    public interface IFaceDao
    {
        /// <summary>
        /// Selected Faces by id
        /// </summary>
        /// <param name="id">Value of id</param>
        /// <returns>Face By Id</returns>
        Face GetFaceById(string id);

        /// <summary>
        /// New Insert Face
        /// </summary>
        /// <param name="face">Value of Face</param>
        /// <returns>Face</returns>
        string InsertFace(Face face);

        /// <summary>
        /// Lower-case name; keep it as is, since implementers must match it exactly.
        /// </summary>
        List<Face> getAllFaces();

        void DeleteFace(string id);

        /// <summary>
        /// Update the face
        /// </summary>
        /// <param name="face">update varieble</param>
        void FaceUpdate(Face face);
    }
}
