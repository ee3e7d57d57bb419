/*
 * Pairs a string id with an untyped object value; the parameterless constructor makes the id empty
 * but leaves the value null.
 */
namespace VelmeTro.BL.Entity
{
    public class Attachment
    {
        public string Id { get; set; }
        public object Value { get; set; }

        public Attachment()
        {
            Id = string.Empty;
            Value = null;
        }

        public Attachment(string id, object value)
        {
            Id = id;
            Value = value;
        }
    }
}
