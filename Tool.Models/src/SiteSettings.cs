namespace Tool.Models
{
    /// <summary>
    /// 设置: the user's settings that each per-site feature is configured from.
    /// </summary>
    internal class SiteSettings
    {
        internal SiteSettings()
        {
        }

        internal SiteSettings(bool registered)
        {
        }

        /// <summary>根链接模式</summary>
        public int A9 { get; set; }
        public string A12 { get; set; }
        /// <summary>主机取根域名</summary>
        public bool A13 { get; set; }
        /// <summary>脚本链接模式</summary>
        public int A14 { get; set; }
        /// <summary>样式链接模式</summary>
        public int A15 { get; set; }
        /// <summary>图片链接模式</summary>
        public int A16 { get; set; }
        /// <summary>首页链接模式</summary>
        public int A17 { get; set; }
        /// <summary>页面链接模式</summary>
        public int A18 { get; set; }
        /// <summary>相对路径形式</summary>
        public int B1 { get; set; }
        /// <summary>保留链接大小写</summary>
        public bool B2 { get; set; }
        public bool B3 { get; set; }
        /// <summary>Extra "selector:attribute" rows of licensed runs, of kind C2.</summary>
        public System.Collections.Generic.List<SelectorRow> C1 { get; set; }
        public int C2 { get; set; }
        public string C3 { get; set; }
        public int C4 { get; set; }
        public string C5 { get; set; }
        public int C6 { get; set; }
        public string C7 { get; set; }
        public int C8 { get; set; }
        public string C9 { get; set; }
        public int C10 { get; set; }
        public string C11 { get; set; }
        /// <summary>属性规则 JSON</summary>
        public string C12 { get; set; }
        /// <summary>正则规则 JSON</summary>
        public string C13 { get; set; }
        public bool C14 { get; set; }
        public bool C15 { get; set; }
        public bool C16 { get; set; }
        public bool C18 { get; set; }
        public bool C23 { get; set; }
        public bool C24 { get; set; }
        /// <summary>词库文件</summary>
        public string D1 { get; set; }
        /// <summary>词库文件</summary>
        public string D2 { get; set; }
        public int D3 { get; set; }
        /// <summary>随机文本文件</summary>
        public string D20 { get; set; }
        public int D21 { get; set; }
        public int D22 { get; set; }
        public int D23 { get; set; }
        /// <summary>随机文本文件</summary>
        public string D30 { get; set; }
        public int D31 { get; set; }
        public int D32 { get; set; }
        /// <summary>替换标题/关键词/描述</summary>
        public bool E20 { get; set; }
        public string E21 { get; set; }
        public string E22 { get; set; }
        public string E23 { get; set; }
        public bool E24 { get; set; }
        /// <summary>Per-domain rows (E26, HtmlMetaOverrides.ParseRows format) are on.</summary>
        public bool E25 { get; set; }
        public string E26 { get; set; }
        public bool E27 { get; set; }
        public bool E30 { get; set; }
        public string E31 { get; set; }
        public string E32 { get; set; }
        public string E33 { get; set; }
        public string E34 { get; set; }
        public string E35 { get; set; }
        public string E36 { get; set; }
        public string E37 { get; set; }
        public bool E40 { get; set; }
        public int E41 { get; set; }
        public string E42 { get; set; }
        public bool G7 { get; set; }
        public bool G8 { get; set; }
        /// <summary>百度翻译 appid</summary>
        public string H1 { get; set; }
        /// <summary>百度翻译密钥</summary>
        public string H2 { get; set; }
        public int H3 { get; set; }
        /// <summary>百度翻译</summary>
        public bool H4 { get; set; }
        /// <summary>谷歌翻译</summary>
        public bool H6 { get; set; }
        /// <summary>谷歌翻译密钥</summary>
        public string H7 { get; set; }
        public string H8 { get; set; }
        /// <summary>源语言</summary>
        public string H9 { get; set; }
        /// <summary>目标语言</summary>
        public string H10 { get; set; }
        /// <summary>4: pictures too must be on the site's hosts.</summary>
        public int J1 { get; set; }
        public bool J2 { get; set; }
        public bool J8 { get; set; }
        public string J9 { get; set; }
        public int K2 { get; set; }
        public bool K3 { get; set; }
        public bool K4 { get; set; }
        public bool K5 { get; set; }
        public bool K6 { get; set; }
        public int L1 { get; set; }
        /// <summary>代理类型</summary>
        public int M1 { get; set; }
        /// <summary>代理主机</summary>
        public string M2 { get; set; }
        /// <summary>代理端口</summary>
        public int M3 { get; set; }
        /// <summary>代理用户</summary>
        public string M4 { get; set; }
        /// <summary>代理密码</summary>
        public string M5 { get; set; }
        public bool M6 { get; set; }
        public bool M7 { get; set; }
        public bool M8 { get; set; }
        public bool M9 { get; set; }
        /// <summary>请求间隔</summary>
        public int N1 { get; set; }
        public int N2 { get; set; }
        /// <summary>出现标记时重试</summary>
        public bool N3 { get; set; }
        /// <summary>重试标记</summary>
        public string N4 { get; set; }
        /// <summary>重试等待秒数</summary>
        public int N5 { get; set; }
        /// <summary>重试次数</summary>
        public int N6 { get; set; }
        /// <summary>去除域名</summary>
        public bool P1 { get; set; }
        public string P2 { get; set; }
        public bool R10 { get; set; }
        public bool R11 { get; set; }
        public bool R12 { get; set; }
        public bool R13 { get; set; }
        /// <summary>站点地图</summary>
        public bool S1 { get; set; }
        public bool S2 { get; set; }
        public string S3 { get; set; }
        /// <summary>每个站点地图的链接数</summary>
        public int S4 { get; set; }
        /// <summary>站点地图域名</summary>
        public string S5 { get; set; }
        public string T1 { get; set; }
        public string T2 { get; set; }
        public string T3 { get; set; }
        public string T4 { get; set; }
        public string T5 { get; set; }
        public string T6 { get; set; }
        public bool U1 { get; set; }
    }

    internal class SelectorRow
    {
        public int C2 { get; set; }
        public string C3 { get; set; }
    }
}
