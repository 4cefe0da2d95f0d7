/*
 * Holds eighty-four strings, each produced on first read by calling a chained method on a new
 * Models.TextSourceB and passing two integers to T, then reused for every later read. Each getter
 * is paired with a private backing property. The getter returns the backing value when it is
 * non-null; otherwise it builds the string, stores it and returns it. Entries share no state, and
 * reading one never builds another. RandomTextReplacer reads CachedTextT16 and CachedTextT17 as
 * its search and replacement text.
 */
using DwrUtility;
using Tool.Models;


namespace Tool.Common
{
    /// <summary>
    /// Static only. Once built, an entry lasts for the life of the process, and nothing in the
    /// class clears it.
    /// </summary>
    internal class LazyTextStore
    {


        /// <summary>
        /// On the first read the ?? finds the backing value null, so the assignment runs and the
        /// getter returns the freshly built string. Later reads return the stored string without
        /// touching TextSourceB.
        /// </summary>
        internal static string CachedTextT01 => _CachedTextT01 ?? (_CachedTextT01 = new Models.TextSourceB().Vm().T(13, 35));
        /// <summary>
        /// The setter is private and only the getter above assigns it, so the stored value is
        /// whatever the first completed build produced.
        /// </summary>
        private static string _CachedTextT01 { get; set; }


        /// <summary>
        /// If T returned null, null would be stored, so every read would build a new TextSourceB
        /// and call T again.
        /// </summary>
        internal static string CachedTextT02 => _CachedTextT02 ?? (_CachedTextT02 = new Models.TextSourceB().Zq().T(99, 45));
        private static string _CachedTextT02 { get; set; }


        internal static string CachedTextT03 => _CachedTextT03 ?? (_CachedTextT03 = new Models.TextSourceB().Hc().T(45, 11));
        private static string _CachedTextT03 { get; set; }


        internal static string CachedTextT04 => _CachedTextT04 ?? (_CachedTextT04 = new Models.TextSourceB().Rn().T(62, 19));
        private static string _CachedTextT04 { get; set; }


        /// <summary>
        /// Nothing synchronises the null check with the assignment. Two threads reading for the
        /// first time at once may each build the string, and the later assignment is the one kept.
        /// </summary>
        internal static string CachedTextT05 => _CachedTextT05 ?? (_CachedTextT05 = new Models.TextSourceB().Mi().T(96, 75));
        private static string _CachedTextT05 { get; set; }


        internal static string CachedTextT06 => _CachedTextT06 ?? (_CachedTextT06 = new Models.TextSourceB().Je().T(54, 14));
        private static string _CachedTextT06 { get; set; }


        internal static string CachedTextT07 => _CachedTextT07 ?? (_CachedTextT07 = new Models.TextSourceB().Ue().T(16, 9));
        private static string _CachedTextT07 { get; set; }


        internal static string CachedTextT08 => _CachedTextT08 ?? (_CachedTextT08 = new Models.TextSourceB().Ze().T(36, 99));
        private static string _CachedTextT08 { get; set; }


        internal static string CachedTextT09 => _CachedTextT09 ?? (_CachedTextT09 = new Models.TextSourceB().Mn().T(70, 49));
        private static string _CachedTextT09 { get; set; }


        internal static string CachedTextT10 => _CachedTextT10 ?? (_CachedTextT10 = new Models.TextSourceB().El().T(65, 44));
        private static string _CachedTextT10 { get; set; }


        internal static string CachedTextT11 => _CachedTextT11 ?? (_CachedTextT11 = new Models.TextSourceB().Au().T(4, 81));
        private static string _CachedTextT11 { get; set; }


        internal static string CachedTextT12 => _CachedTextT12 ?? (_CachedTextT12 = new Models.TextSourceB().Xc().T(92, 33));
        private static string _CachedTextT12 { get; set; }


        internal static string CachedTextT13 => _CachedTextT13 ?? (_CachedTextT13 = new Models.TextSourceB().Nv().T(37, 70));
        private static string _CachedTextT13 { get; set; }


        internal static string CachedTextT14 => _CachedTextT14 ?? (_CachedTextT14 = new Models.TextSourceB().Zg().T(26, 37));
        private static string _CachedTextT14 { get; set; }


        internal static string CachedTextT15 => _CachedTextT15 ?? (_CachedTextT15 = new Models.TextSourceB().Wm().T(70, 89));
        private static string _CachedTextT15 { get; set; }


        /// <summary>
        /// RandomTextReplacer reads this as the text to search for, so changing its inputs changes
        /// what that replacement targets.
        /// </summary>
        internal static string CachedTextT16 => _CachedTextT16 ?? (_CachedTextT16 = new Models.TextSourceB().Qb().T(65, 36));
        private static string _CachedTextT16 { get; set; }


        /// <summary>
        /// RandomTextReplacer reads this as the text that replaces every occurrence of
        /// CachedTextT16.
        /// </summary>
        internal static string CachedTextT17 => _CachedTextT17 ?? (_CachedTextT17 = new Models.TextSourceB().Hd().T(20, 46));
        private static string _CachedTextT17 { get; set; }


        internal static string CachedTextT18 => _CachedTextT18 ?? (_CachedTextT18 = new Models.TextSourceB().Ac().T(32, 62));
        private static string _CachedTextT18 { get; set; }


        internal static string CachedTextT19 => _CachedTextT19 ?? (_CachedTextT19 = new Models.TextSourceB().Nm().T(47, 89));
        private static string _CachedTextT19 { get; set; }


        /// <summary>
        /// If the build throws, the exception reaches the reader and the backing value stays null,
        /// so the next read attempts the build again.
        /// </summary>
        internal static string CachedTextT20 => _CachedTextT20 ?? (_CachedTextT20 = new Models.TextSourceB().Fx().T(68, 9));
        private static string _CachedTextT20 { get; set; }


        internal static string CachedTextT21 => _CachedTextT21 ?? (_CachedTextT21 = new Models.TextSourceB().Xd().T(6, 58));
        private static string _CachedTextT21 { get; set; }


        internal static string CachedTextT22 => _CachedTextT22 ?? (_CachedTextT22 = new Models.TextSourceB().Rq().T(60, 14));
        private static string _CachedTextT22 { get; set; }


        internal static string CachedTextT23 => _CachedTextT23 ?? (_CachedTextT23 = new Models.TextSourceB().Wj().T(21, 55));
        private static string _CachedTextT23 { get; set; }


        internal static string CachedTextT24 => _CachedTextT24 ?? (_CachedTextT24 = new Models.TextSourceB().Dp().T(27, 57));
        private static string _CachedTextT24 { get; set; }


        internal static string CachedTextT25 => _CachedTextT25 ?? (_CachedTextT25 = new Models.TextSourceB().Yu().T(63, 86));
        private static string _CachedTextT25 { get; set; }


        internal static string CachedTextT26 => _CachedTextT26 ?? (_CachedTextT26 = new Models.TextSourceB().Hh().T(91, 50));
        private static string _CachedTextT26 { get; set; }


        internal static string CachedTextT27 => _CachedTextT27 ?? (_CachedTextT27 = new Models.TextSourceB().Xk().T(71, 34));
        private static string _CachedTextT27 { get; set; }


        internal static string CachedTextT28 => _CachedTextT28 ?? (_CachedTextT28 = new Models.TextSourceB().Kp().T(40, 47));
        private static string _CachedTextT28 { get; set; }


        internal static string CachedTextT29 => _CachedTextT29 ?? (_CachedTextT29 = new Models.TextSourceB().Ve().T(85, 38));
        private static string _CachedTextT29 { get; set; }


        internal static string CachedTextT30 => _CachedTextT30 ?? (_CachedTextT30 = new Models.TextSourceB().Xn().T(67, 7));
        private static string _CachedTextT30 { get; set; }


        internal static string CachedTextT31 => _CachedTextT31 ?? (_CachedTextT31 = new Models.TextSourceB().Yj().T(96, 25));
        private static string _CachedTextT31 { get; set; }


        internal static string CachedTextT32 => _CachedTextT32 ?? (_CachedTextT32 = new Models.TextSourceB().Hq().T(82, 32));
        private static string _CachedTextT32 { get; set; }


        internal static string CachedTextT33 => _CachedTextT33 ?? (_CachedTextT33 = new Models.TextSourceB().Cn().T(96, 96));
        private static string _CachedTextT33 { get; set; }


        internal static string CachedTextT34 => _CachedTextT34 ?? (_CachedTextT34 = new Models.TextSourceB().Ed().T(96, 50));
        private static string _CachedTextT34 { get; set; }


        internal static string CachedTextT35 => _CachedTextT35 ?? (_CachedTextT35 = new Models.TextSourceB().Ds().T(48, 87));
        private static string _CachedTextT35 { get; set; }


        internal static string CachedTextT36 => _CachedTextT36 ?? (_CachedTextT36 = new Models.TextSourceB().Nf().T(71, 2));
        private static string _CachedTextT36 { get; set; }


        internal static string CachedTextT37 => _CachedTextT37 ?? (_CachedTextT37 = new Models.TextSourceB().Yl().T(56, 60));
        private static string _CachedTextT37 { get; set; }


        internal static string CachedTextT38 => _CachedTextT38 ?? (_CachedTextT38 = new Models.TextSourceB().Lf().T(46, 90));
        private static string _CachedTextT38 { get; set; }


        internal static string CachedTextT39 => _CachedTextT39 ?? (_CachedTextT39 = new Models.TextSourceB().Uh().T(78, 62));
        private static string _CachedTextT39 { get; set; }


        internal static string CachedTextT40 => _CachedTextT40 ?? (_CachedTextT40 = new Models.TextSourceB().Yc().T(28, 41));
        private static string _CachedTextT40 { get; set; }


        internal static string CachedTextT41 => _CachedTextT41 ?? (_CachedTextT41 = new Models.TextSourceB().Cf().T(5, 73));
        private static string _CachedTextT41 { get; set; }




        /// <summary>
        /// The build creates its own TextSourceB instance and stores no reference to it. Only the
        /// string returned by T is kept.
        /// </summary>
        internal static string CachedTextT42 => _CachedTextT42 ?? (_CachedTextT42 = new Models.TextSourceB().Ef().T(96, 91));
        private static string _CachedTextT42 { get; set; }


        internal static string CachedTextT43 => _CachedTextT43 ?? (_CachedTextT43 = new Models.TextSourceB().Hi().T(37, 29));
        private static string _CachedTextT43 { get; set; }


        internal static string CachedTextT44 => _CachedTextT44 ?? (_CachedTextT44 = new Models.TextSourceB().Fa().T(38, 95));
        private static string _CachedTextT44 { get; set; }


        internal static string CachedTextT45 => _CachedTextT45 ?? (_CachedTextT45 = new Models.TextSourceB().Wf().T(59, 85));
        private static string _CachedTextT45 { get; set; }


        internal static string CachedTextT46 => _CachedTextT46 ?? (_CachedTextT46 = new Models.TextSourceB().Jj().T(79, 59));
        private static string _CachedTextT46 { get; set; }


        internal static string CachedTextT47 => _CachedTextT47 ?? (_CachedTextT47 = new Models.TextSourceB().Sj().T(78, 68));
        private static string _CachedTextT47 { get; set; }


        internal static string CachedTextT48 => _CachedTextT48 ?? (_CachedTextT48 = new Models.TextSourceB().Tb().T(57, 95));
        private static string _CachedTextT48 { get; set; }


        internal static string CachedTextT49 => _CachedTextT49 ?? (_CachedTextT49 = new Models.TextSourceB().Ik().T(40, 57));
        private static string _CachedTextT49 { get; set; }


        internal static string CachedTextT50 => _CachedTextT50 ?? (_CachedTextT50 = new Models.TextSourceB().Zh().T(62, 60));
        private static string _CachedTextT50 { get; set; }


        internal static string CachedTextT51 => _CachedTextT51 ?? (_CachedTextT51 = new Models.TextSourceB().Ix().T(82, 49));
        private static string _CachedTextT51 { get; set; }


        internal static string CachedTextT52 => _CachedTextT52 ?? (_CachedTextT52 = new Models.TextSourceB().Tn().T(13, 62));
        private static string _CachedTextT52 { get; set; }


        internal static string CachedTextT53 => _CachedTextT53 ?? (_CachedTextT53 = new Models.TextSourceB().In().T(37, 76));
        private static string _CachedTextT53 { get; set; }


        internal static string CachedTextT54 => _CachedTextT54 ?? (_CachedTextT54 = new Models.TextSourceB().Gw().T(99, 76));
        private static string _CachedTextT54 { get; set; }




        /// <summary>
        /// Read order does not matter, because each entry depends only on its own chained call and
        /// its own two arguments.
        /// </summary>
        internal static string CachedTextT55 => _CachedTextT55 ?? (_CachedTextT55 = new Models.TextSourceB().Uc().T(63, 52));
        private static string _CachedTextT55 { get; set; }


        internal static string CachedTextT56 => _CachedTextT56 ?? (_CachedTextT56 = new Models.TextSourceB().Uf().T(83, 44));
        private static string _CachedTextT56 { get; set; }


        internal static string CachedTextT57 => _CachedTextT57 ?? (_CachedTextT57 = new Models.TextSourceB().Wb().T(78, 83));
        private static string _CachedTextT57 { get; set; }


        internal static string CachedTextT58 => _CachedTextT58 ?? (_CachedTextT58 = new Models.TextSourceB().Ox().T(43, 8));
        private static string _CachedTextT58 { get; set; }


        internal static string CachedTextT59 => _CachedTextT59 ?? (_CachedTextT59 = new Models.TextSourceB().Hr().T(58, 28));
        private static string _CachedTextT59 { get; set; }


        internal static string CachedTextT60 => _CachedTextT60 ?? (_CachedTextT60 = new Models.TextSourceB().Jv().T(19, 17));
        private static string _CachedTextT60 { get; set; }


        internal static string CachedTextT61 => _CachedTextT61 ?? (_CachedTextT61 = new Models.TextSourceB().Ex().T(35, 73));
        private static string _CachedTextT61 { get; set; }


        internal static string CachedTextT62 => _CachedTextT62 ?? (_CachedTextT62 = new Models.TextSourceB().Oq().T(73, 39));
        private static string _CachedTextT62 { get; set; }


        internal static string CachedTextT63 => _CachedTextT63 ?? (_CachedTextT63 = new Models.TextSourceB().Kj().T(75, 27));
        private static string _CachedTextT63 { get; set; }


        internal static string CachedTextT64 => _CachedTextT64 ?? (_CachedTextT64 = new Models.TextSourceB().Hm().T(1, 27));
        private static string _CachedTextT64 { get; set; }


        internal static string CachedTextT65 => _CachedTextT65 ?? (_CachedTextT65 = new Models.TextSourceB().Iu().T(28, 87));
        private static string _CachedTextT65 { get; set; }


        internal static string CachedTextT66 => _CachedTextT66 ?? (_CachedTextT66 = new Models.TextSourceB().Lk().T(6, 12));
        private static string _CachedTextT66 { get; set; }


        internal static string CachedTextT67 => _CachedTextT67 ?? (_CachedTextT67 = new Models.TextSourceB().Ta().T(1, 88));
        private static string _CachedTextT67 { get; set; }


        internal static string CachedTextT68 => _CachedTextT68 ?? (_CachedTextT68 = new Models.TextSourceB().Nh().T(80, 19));
        private static string _CachedTextT68 { get; set; }


        internal static string CachedTextT69 => _CachedTextT69 ?? (_CachedTextT69 = new Models.TextSourceB().Ye().T(14, 50));
        private static string _CachedTextT69 { get; set; }


        internal static string CachedTextT70 => _CachedTextT70 ?? (_CachedTextT70 = new Models.TextSourceB().Wr().T(87, 34));
        private static string _CachedTextT70 { get; set; }


        internal static string CachedTextT71 => _CachedTextT71 ?? (_CachedTextT71 = new Models.TextSourceB().Md().T(47, 21));
        private static string _CachedTextT71 { get; set; }


        internal static string CachedTextT72 => _CachedTextT72 ?? (_CachedTextT72 = new Models.TextSourceB().Ro().T(59, 9));
        private static string _CachedTextT72 { get; set; }


        internal static string CachedTextT73 => _CachedTextT73 ?? (_CachedTextT73 = new Models.TextSourceB().Ts().T(74, 36));
        private static string _CachedTextT73 { get; set; }


        internal static string CachedTextT74 => _CachedTextT74 ?? (_CachedTextT74 = new Models.TextSourceB().Lo().T(85, 60));
        private static string _CachedTextT74 { get; set; }


        internal static string CachedTextT75 => _CachedTextT75 ?? (_CachedTextT75 = new Models.TextSourceB().Uj().T(99, 81));
        private static string _CachedTextT75 { get; set; }


        internal static string CachedTextT76 => _CachedTextT76 ?? (_CachedTextT76 = new Models.TextSourceB().Bv().T(41, 70));
        private static string _CachedTextT76 { get; set; }




        /// <summary>
        /// The getter refers to its backing property by name, so renaming an entry means renaming
        /// both members of the pair together.
        /// </summary>
        internal static string CachedTextT77 => _CachedTextT77 ?? (_CachedTextT77 = new Models.TextSourceB().Al().T(68, 27));
        private static string _CachedTextT77 { get; set; }


        internal static string CachedTextT78 => _CachedTextT78 ?? (_CachedTextT78 = new Models.TextSourceB().Qy().T(64, 67));
        private static string _CachedTextT78 { get; set; }


        internal static string CachedTextT79 => _CachedTextT79 ?? (_CachedTextT79 = new Models.TextSourceB().Ri().T(48, 58));
        private static string _CachedTextT79 { get; set; }


        internal static string CachedTextT80 => _CachedTextT80 ?? (_CachedTextT80 = new Models.TextSourceB().Oi().T(35, 23));
        private static string _CachedTextT80 { get; set; }


        internal static string CachedTextT81 => _CachedTextT81 ?? (_CachedTextT81 = new Models.TextSourceB().Xb().T(20, 60));
        private static string _CachedTextT81 { get; set; }


        internal static string CachedTextT82 => _CachedTextT82 ?? (_CachedTextT82 = new Models.TextSourceB().Od().T(35, 48));
        private static string _CachedTextT82 { get; set; }


        internal static string CachedTextT83 => _CachedTextT83 ?? (_CachedTextT83 = new Models.TextSourceB().Sf().T(15, 58));
        private static string _CachedTextT83 { get; set; }


        /// <summary>
        /// A new entry needs its own getter and its own private backing property. If two getters
        /// shared one backing property, both would return whichever string was built first.
        /// </summary>
        internal static string CachedTextT84 => _CachedTextT84 ?? (_CachedTextT84 = new Models.TextSourceB().Mx().T(50, 62));
        private static string _CachedTextT84 { get; set; }


    }
}
