namespace Tool.Models
{
    /// <summary>
    /// Stand-in for a missing table of the hidden-text layer: every table is empty.
    /// </summary>
    internal class TextSourceB
    {
        internal int[] Ac() => new int[0];
        internal int[] Al() => new int[0];
        internal int[] Au() => new int[0];
        internal int[] Bv() => new int[0];
        internal int[] Cf() => new int[0];
        internal int[] Cn() => new int[0];
        internal int[] Dp() => new int[0];
        internal int[] Ds() => new int[0];
        internal int[] Ed() => new int[0];
        internal int[] Ef() => new int[0];
        internal int[] El() => new int[0];
        internal int[] Ex() => new int[0];
        internal int[] Fa() => new int[0];
        internal int[] Fx() => new int[0];
        internal int[] Gw() => new int[0];
        internal int[] Hc() => new int[0];
        internal int[] Hd() => new int[0];
        internal int[] Hh() => new int[0];
        internal int[] Hi() => new int[0];
        internal int[] Hm() => new int[0];
        internal int[] Hq() => new int[0];
        internal int[] Hr() => new int[0];
        internal int[] Ik() => new int[0];
        internal int[] In() => new int[0];
        internal int[] Iu() => new int[0];
        internal int[] Ix() => new int[0];
        internal int[] Je() => new int[0];
        internal int[] Jj() => new int[0];
        internal int[] Jv() => new int[0];
        internal int[] Kj() => new int[0];
        internal int[] Kp() => new int[0];
        internal int[] Lf() => new int[0];
        internal int[] Lk() => new int[0];
        internal int[] Lo() => new int[0];
        internal int[] Md() => new int[0];
        internal int[] Mi() => new int[0];
        internal int[] Mn() => new int[0];
        internal int[] Mx() => new int[0];
        internal int[] Nf() => new int[0];
        internal int[] Nh() => new int[0];
        internal int[] Nm() => new int[0];
        internal int[] Nv() => new int[0];
        internal int[] Od() => new int[0];
        internal int[] Oi() => new int[0];
        internal int[] Oq() => new int[0];
        internal int[] Ox() => new int[0];
        internal int[] Qb() => new int[0];
        internal int[] Qy() => new int[0];
        internal int[] Ri() => new int[0];
        internal int[] Rn() => new int[0];
        internal int[] Ro() => new int[0];
        internal int[] Rq() => new int[0];
        internal int[] Sf() => new int[0];
        internal int[] Sj() => new int[0];
        internal int[] Ta() => new int[0];
        internal int[] Tb() => new int[0];
        internal int[] Tn() => new int[0];
        internal int[] Ts() => new int[0];
        internal int[] Uc() => new int[0];
        internal int[] Ue() => new int[0];
        internal int[] Uf() => new int[0];
        internal int[] Uh() => new int[0];
        internal int[] Uj() => new int[0];
        internal int[] Ve() => new int[0];
        internal int[] Vm() => new int[0];
        internal int[] Wb() => new int[0];
        internal int[] Wf() => new int[0];
        internal int[] Wj() => new int[0];
        internal int[] Wm() => new int[0];
        internal int[] Wr() => new int[0];
        internal int[] Xb() => new int[0];
        internal int[] Xc() => new int[0];
        internal int[] Xd() => new int[0];
        internal int[] Xk() => new int[0];
        internal int[] Xn() => new int[0];
        internal int[] Yc() => new int[0];
        internal int[] Ye() => new int[0];
        internal int[] Yj() => new int[0];
        internal int[] Yl() => new int[0];
        internal int[] Yu() => new int[0];
        internal int[] Ze() => new int[0];
        internal int[] Zg() => new int[0];
        internal int[] Zh() => new int[0];
        internal int[] Zq() => new int[0];
    }
}
