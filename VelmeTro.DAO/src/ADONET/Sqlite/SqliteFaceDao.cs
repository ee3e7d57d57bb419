/*
 * Implements IFaceDao by delegating each operation to Db.
 */
using VelmeTro.DAO.Interfaces;
using VelmeTro.BL.Entity;
using System.Collections.Generic;
namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteFaceDao : IFaceDao
    {
        /// <summary>
        /// GetFaceById, InsertFace and getAllFaces are explicit interface members, callable only
        /// through an IFaceDao reference, while DeleteFace and FaceUpdate are public.
        /// </summary>
        Face IFaceDao.GetFaceById(string id)
        {
            return Db.GetFaceById(id);
        }

        string IFaceDao.InsertFace(Face face)
        {
            return Db.InsertFace(face);
        }

        List<Face> IFaceDao.getAllFaces()
        {
            return Db.GetAllFaces();
        }

        public void DeleteFace(string id)
        {
            Db.DeleteFace(id);
        }

        public void FaceUpdate(Face face)
        {
            Db.FaceUpdate(face);
        }
    }
}
