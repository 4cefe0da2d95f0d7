using System.Collections.Generic;

namespace Tool.AutoUpdate
{
    internal static class UpdateTexts
    {
        //临时解压目录: {0}目标目录 {1}Guid
        internal const string TempDirFormat = "{0}temp_{1}";
        internal const string ExtractFailedFormat = "解压失败：{0}";
        internal const string ReplaceFailedMessage = "部分文件替换失败，请关闭程序后重试。";
        //升级程序自身的文件(运行中不能覆盖)
        internal const string UpdaterDll = "Tool.AutoUpdate.dll";
        internal const string UpdaterExe = "Tool.AutoUpdate.exe";
        //{0}域名 {1}当前版本 {2}版本类型
        internal const string UpgradeUrlFormat = "{0}/upgrade.xml?version={1}&vsn={2}";
        internal const string UpgradeNode = "Upgrade";
        internal const string TrueText = "true";
    }

    internal class ParamModel
    {
        internal List<string> Domains { get; set; }
        internal string Version { get; set; }
        internal string Vsn { get; set; }
    }

    /// <summary>
    /// 服务器升级信息
    /// </summary>
    internal class Upgrade
    {
        public decimal Version { get; set; }
        public string Url { get; set; }
        public string Content { get; set; }
        public bool Force { get; set; }
    }

    internal class KeyValue
    {
        internal string Key { get; set; }
        internal string Value { get; set; }
    }
}
