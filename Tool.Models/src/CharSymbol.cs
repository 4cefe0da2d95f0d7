/*
 * Wraps one mutable character in Symbol, which starts as '\0' on a new instance.
 */
namespace Tool.Models
{
    internal class CharSymbol
    {
        public char Symbol { get; set; }
    }
}
