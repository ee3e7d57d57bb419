/*
 * Contract for template fields tied to a class: read them by class id or read them all, insert,
 * update and delete. GetAllClassicTemplateField also has an overload that takes a password and a
 * connection string.
 */
using System.Collections.Generic;
using VelmeTro.BL.Entity;


namespace VelmeTro.DAO.Interfaces
{
    public interface IClassicTemplateFieldDao
    {
        List<ClassicTemplateField> GetClassicTemplateFieldByClassicId(string classicId);
        List<ClassicTemplateField> GetClassicTemplateFieldAll();
        string InsertClassicTemplateField(ClassicTemplateField classicTemplateField);
        void DeleteClassicTemplateField(string ID);
        List<ClassicTemplateField> GetAllClassicTemplateField();
        List<ClassicTemplateField> GetAllClassicTemplateField(string password, string strConnect);
        void UpdateClassicTemplateField(ClassicTemplateField classicTemplateField);

    }
}
