using System.Collections.Generic;
using VelmeTro.BL.Entity;

namespace VelmeTro.DAO.Interfaces
{
    /// <summary>
    /// {840D445A-B7DE-418b-9EA5-60B8C229B04B}
    /// </summary>
    public interface IItem
    {
        /// <summary>
        /// {61FF8A82-446F-452b-97AC-D29132A0955D}
        /// Item Get By Id
        /// </summary>
        /// <param name="itemId">item Id</param>
        /// <returns>Item</returns>
        Item GetItemById(string itemId);

        /// <summary>
        /// {D7BA95A4-C034-4768-8FB5-B52B52F30C44}
        /// Item Get All
        /// </summary>
        /// <param name="searchText">searchtLext</param>
        /// <param name="isDesc">bool IsDesc</param>
        /// <param name="defaultString">defaultString</param>
        /// <returns>Item</returns>
        List<Item> GetAllItem(string searchText, bool isDesc, string defaultString);

        /// <summary>
        /// {67D7AFF0-77A0-430b-A995-E56DCA17A804}
        /// Item Get All
        /// </summary>
        /// <param name="categoryId">Value of categoryId</param>
        /// <param name="searchText">Value of SearchText</param>
        /// <param name="isDesc">bool IsDesc</param>
        /// <param name="defaultString">defaultString</param>
        /// <returns>Item</returns>
        List<Item> GetAllItem(string categoryId, string searchText, bool isDesc, string defaultString);

        /// <summary>
        /// {8DD5F96F-6FA3-4bfe-89C1-965BA7DB16FC}
        /// For Delete
        /// </summary>
        /// <param name="id">Value of Id</param>
        void DeleteItem(string id);

        /// <summary>
        /// Update Item
        /// </summary>
        void UpdateItem(Item item);

        /// <summary>
        /// Updates an item in the store given by the connection string instead of the live one.
        /// </summary>
        void UpdateItem(Item item, string password, string strConnect);

        string InsertItem(Item item);
        /// <summary>
        /// Restore path counterpart of InsertItem.
        /// </summary>
        string InsertItemforRestore(Item item);
        List<Item> GetAllItem();
        /// <summary>
        /// Reads every item from a restore source.
        /// </summary>
        List<Item> GetAllItemRestore(string password, string strConnect);
        /// <summary>
        /// Item count as a property; each read may run a query.
        /// </summary>
        int ItemCount { get; }

        /// <summary>
        /// Note items, from the live store or, with the overload below, from a restore source.
        /// </summary>
        List<Item> GetAllNoteItem();
        List<Item> GetAllNoteItem(string password, string strConnect);
        /// <summary>
        /// {2DA07C7E-03C6-4ff3-AF8F-097784FC628E}
        /// For Insertnote
        /// </summary>
        /// <param name="item">Value of item.</param>
        string InsertnoteItem(Item item);

        /// <summary>
        /// Reads the items from a restore source; the name indicates the image data is left out.
        /// </summary>
        List<Item> GetAllItemNoImage(string password, string strConnect);



    }
}
