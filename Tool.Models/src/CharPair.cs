/*
 * Holds two characters, First and Second, as a mutable pair.
 */
namespace Tool.Models
{
    internal class  CharPair
    {
        public char First { get; set; }

        public char Second { get; set; }
    }
}
