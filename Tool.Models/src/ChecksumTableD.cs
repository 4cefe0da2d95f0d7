/*
 * One method returns a new five-element fixed integer array on each call.
 */
namespace Tool.Models
{
    internal class ChecksumTableD
    {
        internal int[] GetFirstSet()
        {
            return new[] {126142, 137938, 127636, 155824, 152740};
        }
    }
}
