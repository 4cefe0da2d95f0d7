namespace Tool.Models
{
    /// <summary>
    /// Stand-in for a holder of the program's hidden text: each member returns its own qualified
    /// name in place of the text, which is not decoded here.
    /// </summary>
    internal class ResourceStore
    {
        internal static string DecodedFirst => "ResourceStore.DecodedFirst";
        internal static string DecodedSecond => "ResourceStore.DecodedSecond";
        internal static string DecodedThird => "ResourceStore.DecodedThird";
        internal static string DecodedFourth => "ResourceStore.DecodedFourth";
        internal static string DecodedFifth => "ResourceStore.DecodedFifth";
        internal static string DecodedSixth => "ResourceStore.DecodedSixth";
        internal static string DecodedEighth => "ResourceStore.DecodedEighth";
        internal static string DecodedNinth => "ResourceStore.DecodedNinth";
        internal static string DecodedTwelfth => "ResourceStore.DecodedTwelfth";
        internal static string DecodedThirteenth => "ResourceStore.DecodedThirteenth";
    }
}
