/*
 * Describes one field linked to a Classic through ClassicId, with an Idx position, a field type
 * id, a value, a title and three flags. It has the same shape as Field, minus ItemId and
 * AutoFillName.
 */
namespace VelmeTro.BL.Entity
{
    public class ClassicTemplateField
    {
        public string Id { get; set; }
        public string ClassicId { get; set; }
        public int Idx { get; set; }
        public string FieldTypeId { get; set; }
        public string Value { get; set; }
        public string Title { get; set; }
        public bool IsMandatory { get; set; }
        public bool IsSearchable { get; set; }
        public bool IsSubTitle { get; set; }

        /// <summary>
        /// Leaves every string empty, Idx at zero and all three flags false, so no property starts
        /// null.
        /// </summary>
        public ClassicTemplateField()
        {
            Id = string.Empty;
            ClassicId = string.Empty;
            Idx = 0;
            FieldTypeId = string.Empty;
            Value = string.Empty;
            Title = string.Empty;
            IsMandatory = false;
            IsSearchable = false;
            IsSubTitle = false;
        }

        /// <summary>
        /// Arguments are taken in declaration order and stored unchanged, so a null string argument
        /// leaves that property null.
        /// </summary>
        public ClassicTemplateField(string id, string classicId, int idx, string fieldTypeId, string value, string title, bool isMandatory, bool isSearchable, bool isSubTitle)
        {
            Id = id;
            ClassicId = classicId;
            Idx = idx;
            FieldTypeId = fieldTypeId;
            Value = value;
            Title = title;
            IsMandatory = isMandatory;
            IsSearchable = isSearchable;
            IsSubTitle = isSubTitle;
        }
    }
}
