/*
 * Pairs an integer value with a name; the parameterless constructor starts at zero and an empty
 * string rather than null.
 */
namespace VelmeTro.BL.Entity
{
    public class AccountType
    {
        public int Value { get; set; }
        public string Name { get; set; }

        public AccountType()
        {
            Value = 0;
            Name = string.Empty;
        }

        public AccountType(int value, string name)
        {
            Value = value;
            Name = name;
        }
    }
}
