/*
 * Pairs a string id with an untyped object value, which stays null under the parameterless
 * constructor.
 */
namespace VelmeTro.BL.Entity
{
    public class Image
    {
        public string Id { get; set; }
        public object Value { get; set; }

        public Image()
        {
            Id = string.Empty;
            Value = null;
        }

        public Image(string id, object value)
        {
            Id = id;
            Value = value;
        }
    }
}
