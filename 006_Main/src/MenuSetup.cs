using System.Collections.Generic;
using Tool.Models;

namespace Main
{
    /// <summary>
    /// 主窗体菜单初始化类
    /// </summary>
    internal class Cgf
    {
        /// <summary>
        /// 菜单初始化
        /// </summary>
        internal static Mf Gm(Mfm self)
        {
            // Each entry ties a menu item to a Dte key and to a factory, so the screen is created
            // only when it is needed.
            var mms = new List<Mm>
            {
                //站点提取
                new Mm(self.menuSiteAll, Dte.Smn, () => new Smn()),
                //页面批量提取
                new Mm(self.menuPageBatch, Dte.Pbh, () => new Pbh()),
                //站点批量提取
                new Mm(self.menuSiteBatch, Dte.Sbt, () => new Sbt()),
                //文件夹批量提取
                new Mm(self.menuDirBatch, Dte.Dbh, () => new Dbh()),
                //链接图出
                new Mm(self.menuSiteImage, Dte.Sig, () => new Sig()),

                //标准链接化
                new Mm(self.diGenerateLink, Dte.Sul, () => new Sul()),
                //替换Get参数
                new Mm(self.diDealLink, Dte.Sdl, () => new Sdl()),
                //提取链接
                new Mm(self.diExtractLink, Dte.Eul, () => new Eul()),
                 //提取属性值
                new Mm(self.diExtractAttr, Dte.Euq, () => new Euq()),
                //批量链接分析
                new Mm(self.diGeneLink, Dte.Gul, () => new Gul()),
                //文件下载
                new Mm(self.diDownFile, Dte.Fbh, () => new Fbh()),
                //文件完整性检测
                new Mm(self.diIntegrity, Dte.Ity, () => new Ity()),
                //包含指定字符串的链接
                new Mm(self.diIncludeLink, Dte.Bqi, () => new Bqi()),
                //提取Json
                new Mm(self.diExtractJson, Dte.Jve, () => new Jve())
            };
            // These menu items open forms instead of screens, and they are not tied to a Dte key.
            var fms = new List<Fm>
            {
                //清理缓存
                new Fm(self.menuClean, () => new Crd(0)),
                //设置
                new Fm(self.menuOpt, () => new Stg()),
                new Fm(self.miReg, () => new Rsw()),
                new Fm(self.miUserCenter, () => new Ucr()),
                new Fm(self.miJonUs, () => new Jis()),
                new Fm(self.miUpgrade, () => new Ugd(false)),
                new Fm(self.tsmPlugs, () => new Pls()),
            };
            return new Mf()
            {
                Mms = mms,
                Fms = fms
            };
        }
    }
}
