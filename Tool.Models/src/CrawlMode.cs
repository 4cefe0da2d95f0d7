namespace Tool.Models
{
    /// <summary>
    /// 任务模式
    /// </summary>
    internal enum CrawlMode
    {
        WholeSite,
        SinglePage,
        TargetImages,
        LinkRelations,
        A,
        B,
        C,
        D,
        S,
        T,
        W,
        W2,
        Z,
        Group,
        I3 = Group,
        Gmn,
        TestPageSpeed,
        PagesSpeed,
        // The screens' names for the mode (006 Dte): new modes first, then the screens that run an existing mode.
        Sbt,
        Prod,
        SiteMap1,
        PcSearch,
        MobileSearch,
        Sul,
        Sdl,
        Eul,
        Euq,
        Gul,
        Ity,
        Bqi,
        Jve,
        Smn = WholeSite,
        Pbh = SinglePage,
        ScreenBath = Pbh,
        Fbh = TargetImages,
        Download = Fbh,
        Dbh = Group,
        Sig = A
    }
}
