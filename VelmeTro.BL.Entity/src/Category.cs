/*
 * Describes a named entry with an Idx position, an image, a default flag, and string-typed
 * LastModified and DefaultClassId values.
 */
namespace VelmeTro.BL.Entity
{
    public class Category
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Idx { get; set; }
        public Image Image { get; set; }
        public bool IsDefault { get; set; }
        public string LastModified { get; set; }
        public string DefaultClassId { get; set; }

        public Category()
        {
            Id = string.Empty;
            Name = string.Empty;
            Idx = 0;
            // A fresh Image means a default-built Category never starts with a null Image, though
            // the setter can still assign null.
            this.Image = new Image();
            IsDefault = false;
            LastModified = string.Empty;
            DefaultClassId = string.Empty;
        }
    }
}
