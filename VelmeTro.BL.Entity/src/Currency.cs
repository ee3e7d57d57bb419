/*
 * Pairs a string code with a name; both start as empty strings when the parameterless constructor
 * is used.
 */
namespace VelmeTro.BL.Entity
{
    public class Currency
    {
        public string Code { get; set; }
        public string Name { get; set; }

        public Currency()
        {
            Code = string.Empty;
            Name = string.Empty;
        }

        public Currency(string code, string name)
        {
            Code = code;
            Name = name;
        }
    }
}
