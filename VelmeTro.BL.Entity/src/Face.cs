/*
 * Holds an id, two untyped data objects and a LastModified string; the empty constructor leaves
 * every property null.
 */
namespace VelmeTro.BL.Entity
{
    public class Face
    {
        public string Id { get; set; }
        public object OriginalData { get; set; }
        public object ConvertedData { get; set; }
        public string LastModified { get; set; }

        public Face()
        {
        }
    }
}
