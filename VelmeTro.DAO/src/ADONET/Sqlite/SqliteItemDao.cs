/*
 * Implements IItem by forwarding each call to Db. Variants that take a password and connection
 * string pass both through unchanged.
 */
using VelmeTro.DAO.Interfaces;
using System.Collections.Generic;
using VelmeTro.BL.Entity;
namespace VelmeTro.DAO.ADONET.Sqlite
{
    public class SqliteItemDao : IItem
    {
        public VelmeTro.BL.Entity.Item GetItemById(string itemId)
        {
            return Db.GetItemById(itemId);
        }

        /// <summary>
        /// The four-argument overload below differs only in taking categoryId first.
        /// </summary>
        public List<VelmeTro.BL.Entity.Item> GetAllItem(string searchText, bool isDesc, string defaultString)
        {
            return Db.GetAllItem(searchText, isDesc, defaultString);
        }

        public List<VelmeTro.BL.Entity.Item> GetAllItem(string categoryId,string searchText, bool isDesc, string defaultString)
        {
            return Db.GetAllItem(categoryId,searchText, isDesc, defaultString);
        }

        public void DeleteItem(string id)
        {
            Db.DeleteItem(id);
        }

        public void UpdateItem(VelmeTro.BL.Entity.Item item)
        {
            Db.UpdateItem(item);
        }

        public string InsertItem(VelmeTro.BL.Entity.Item item)
        {
            return Db.InsertItem(item);
        }

        public List<VelmeTro.BL.Entity.Item> GetAllItem()
        {
            return Db.GetAllItem();
        }

        public string InsertItemforRestore(VelmeTro.BL.Entity.Item item)
        {
            return Db.InsertItemforRestore(item);
        }

        /// <summary>
        /// Despite its name, this calls the ordinary Db.GetAllItem overload that takes a password
        /// and connection string.
        /// </summary>
        public List<VelmeTro.BL.Entity.Item> GetAllItemRestore(string password, string strConnect)
        {
            return Db.GetAllItem(password,strConnect);
        }

        public List<VelmeTro.BL.Entity.Item> GetAllItemNoImage(string password, string strConnect)
        {
            return Db.GetAllItemNoImage(password, strConnect);
        }

        /// <summary>
        /// This is a property, so every read calls Db.ItemCount again and returns no stored count.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return Db.ItemCount();
            }
        }


        public List<VelmeTro.BL.Entity.Item> GetAllNoteItem()
        {
            return Db.GetAllNoteItem();
        }

        public List<VelmeTro.BL.Entity.Item> GetAllNoteItem(string password, string strConnect)
        {
            return Db.GetAllNoteItem(password,strConnect);
        }

        public string InsertnoteItem(VelmeTro.BL.Entity.Item item)
        {
            return Db.InsertnoteItem(item);
        }

        /// <summary>
        /// Overload that hands the password and connection string to Db along with the item.
        /// </summary>
        public void UpdateItem(VelmeTro.BL.Entity.Item item, string password, string strConnect)
        {
            Db.UpdateItem(item, password, strConnect);
        }
    }
}
