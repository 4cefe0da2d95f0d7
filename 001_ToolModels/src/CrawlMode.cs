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
        PagesSpeed
    }
}
