namespace Tool.Models
{
    /// <summary>
    /// Stand-in for a missing table of the hidden-text layer: every table is empty.
    /// </summary>
    internal class TextSourceA
    {
        internal int[] Ap() => new int[0];
        internal int[] As() => new int[0];
        internal int[] Bf() => new int[0];
        internal int[] Bi() => new int[0];
        internal int[] Fe() => new int[0];
        internal int[] Ib() => new int[0];
        internal int[] Jt() => new int[0];
        internal int[] Lh() => new int[0];
        internal int[] Lw() => new int[0];
        internal int[] Of() => new int[0];
        internal int[] Qj() => new int[0];
        internal int[] Sp() => new int[0];
        internal int[] Su() => new int[0];
        internal int[] Ys() => new int[0];
    }
}
