namespace Tool.Models
{
    /// <summary>
    /// Symbol defaults to '\0' until it is set.
    /// </summary>
    internal class Ccim
    {
        public char Symbol { get; set; }
    }
}
