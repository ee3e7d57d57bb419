/*
 * Describes an item linked to a category by CategoryId and to a Classic by ClassicId. It also has
 * an image, subtitle, name, default flag, and string-typed TouchedAt and LastModified values.
 */
namespace VelmeTro.BL.Entity
{
    public class Item
    {
        public string Id { get; set; }
        public string CategoryId { get; set; }
        public string ClassicId { get; set; }
        public Image Image { get; set; }
        public string SubTitle { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public string TouchedAt { get; set; }
        public string LastModified { get; set; }

        public Item()
        {
            Id = string.Empty;
            CategoryId = string.Empty;
            ClassicId = string.Empty;
            // Image starts as a new Image with an empty id and a null value, so item.Image.Value
            // can be read without first checking Image for null.
            this.Image = new Image();
            Name = string.Empty;
            IsDefault = false;
            TouchedAt = string.Empty;
            LastModified = string.Empty;
            // Like every other string here, SubTitle starts empty, not null.
            SubTitle = string.Empty;
        }
    }
}
