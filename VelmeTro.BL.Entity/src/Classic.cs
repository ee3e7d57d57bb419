/*
 * Holds an id, a name and a parent id as strings, so one entry can point to another by id. The
 * default constructor leaves all three empty rather than null.
 */
namespace VelmeTro.BL.Entity
{
    public class Classic
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ParentId { get; set; }

        public Classic()
        {
            Id = string.Empty;
            Name = string.Empty;
            ParentId = string.Empty;
        }

        public Classic(string id, string name, string parentId)
        {
            Id = id;
            Name = name;
            ParentId = parentId;
        }
    }
}
