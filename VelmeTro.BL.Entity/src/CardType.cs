/*
 * Pairs an integer value with a name, which default to zero and an empty string when no arguments
 * are given.
 */
namespace VelmeTro.BL.Entity
{
    public class CardType
    {
        public int Value { get; set; }
        public string Name { get; set; }

        public CardType()
        {
            Value = 0;
            Name = string.Empty;
        }

        public CardType(int value, string name)
        {
            Value = value;
            Name = name;
        }
    }
}
