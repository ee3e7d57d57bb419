/*
 * Describes one field linked to an item through ItemId, with an Idx position, a field type id, a
 * value, a title, three flags and an auto-fill name. It has ClassicTemplateField's properties,
 * with ItemId in place of ClassicId, plus AutoFillName.
 */
namespace VelmeTro.BL.Entity
{
    public class Field
    {
        public string Id { get; set; }
        public string ItemId { get; set; }
        public int Idx { get; set; }
        public string FieldTypeId { get; set; }
        public string Value { get; set; }
        public string Title { get; set; }
        public bool IsMandatory { get; set; }
        public bool IsSearchable { get; set; }
        public bool IsSubTitle { get; set; }
        public string AutoFillName { get; set; }

        /// <summary>
        /// Every string starts empty, Idx at zero and each flag false, so a default Field has no
        /// null properties.
        /// </summary>
        public Field()
        {
            Id = string.Empty;
            ItemId = string.Empty;
            Idx = 0;
            FieldTypeId = string.Empty;
            Value = string.Empty;
            Title = string.Empty;
            IsMandatory = false;
            IsSearchable = false;
            IsSubTitle = false;
            AutoFillName = string.Empty;
        }

        /// <summary>
        /// Each argument is stored as given, with no checks, so null strings passed in stay null.
        /// </summary>
        public Field(string id, string itemId, int idx, string fieldTypeId, string value, string title, bool isMandatory, bool isSearchable, bool isSubTitle, string autoFillName)
        {
            Id = id;
            ItemId = itemId;
            Idx = idx;
            FieldTypeId = fieldTypeId;
            Value = value;
            Title = title;
            IsMandatory = isMandatory;
            IsSearchable = isSearchable;
            IsSubTitle = isSubTitle;
            AutoFillName = autoFillName;
        }
    }
}
