/*
 * Reads and writes Image records. The attachments lookup and the full images listing run SQL here,
 * and everything else is passed to Db.
 */
using System;
using VelmeTro.DAO.Interfaces;
using VelmeTro.BL.Entity;
using System.Data;

namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteImageDao : IImageDao
    {
        /// <summary>
        /// Only id and value are mapped. value is kept as the raw column object, so a SQL NULL
        /// arrives as DBNull.Value rather than null.
        /// </summary>
        private static readonly Func<IDataReader, VelmeTro.BL.Entity.Image> Make
            = reader => new VelmeTro.BL.Entity.Image
            {
                Id = Convert.ToString(reader["id"]),
                Value = reader["value"],
                
            };
        
        public VelmeTro.BL.Entity.Image GetImageById(string id)
        {
            return Db.GetImgById(id);
        }

        /// <summary>
        /// Reads from the attachments table but maps with the same Make, so the result carries only
        /// the id and value columns.
        /// </summary>
        public VelmeTro.BL.Entity.Image GetAttachmentById(string id)
        {
            const string sql = "select * from attachments where id=@attachment_id";
            object[] parameters = { "@attachment_id", id };

            return Db.Read<VelmeTro.BL.Entity.Image>(sql, Make, parameters);
        }

        public void UpdateImage(VelmeTro.BL.Entity.Image image)
        {
            Db.UpdateImage(image);
        }

        public string InsertImage(VelmeTro.BL.Entity.Image image)
        {
            return Db.InsertImage(image);
        }

        public System.Collections.Generic.List<VelmeTro.BL.Entity.Image> GetAllImage()
        {
            const string sql = "select * from images";
            return Db.ReadList<VelmeTro.BL.Entity.Image>(sql,Make);
        }

        public string InsertImageforRestore(VelmeTro.BL.Entity.Image image)
        {
            return Db.InsertImageforRestore(image);
        }
    }
}
