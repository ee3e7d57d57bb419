/*
 * Contract for listing all field types and updating a single field type.
 */
using System.Collections.Generic;
using VelmeTro.BL.Entity;
namespace VelmeTro.DAO.Interfaces
{
    public interface IFieldTypeDao
    {
        List<FieldType> GetAllFieldType();
        void FieldTypeUpdate(FieldType fieldType);

        
    }
}
