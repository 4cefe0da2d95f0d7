/*
 * Builds the main form's menu table: each entry pairs a menu item of MainForm with a lambda that
 * constructs what it opens, and both lists are returned together in a MenuItems. Screen entries
 * also carry a Dte key next to the lambda, while form entries carry only the item and the lambda.
 * No control or form is created here; each lambda builds a new object every time it is invoked.
 */
using System.Collections.Generic;
using Tool.Models;

namespace Main
{
    /// <summary>
    /// 主窗体菜单初始化类
    /// </summary>
    internal class MenuSetup
    {
        /// <summary>
        /// 菜单初始化
        /// </summary>
        internal static MenuItems Build(MainForm self)
        {
            // Screen entries pair a menu item, its Dte key and a factory for the matching control,
            // kept in the order written here.
            var mms = new List<ScreenItem>
            {
                //站点提取
                new ScreenItem(self.menuSiteAll, Dte.Smn, () => new Smn()),
                //页面批量提取
                new ScreenItem(self.menuPageBatch, Dte.Pbh, () => new Pbh()),
                //站点批量提取
                new ScreenItem(self.menuSiteBatch, Dte.Sbt, () => new Sbt()),
                //文件夹批量提取
                new ScreenItem(self.menuDirBatch, Dte.Dbh, () => new Dbh()),
                //链接图出
                new ScreenItem(self.menuSiteImage, Dte.Sig, () => new Sig()),

                //标准链接化
                new ScreenItem(self.diGenerateLink, Dte.Sul, () => new Sul()),
                //替换Get参数
                new ScreenItem(self.diDealLink, Dte.Sdl, () => new Sdl()),
                //提取链接
                new ScreenItem(self.diExtractLink, Dte.Eul, () => new Eul()),
                 //提取属性值
                new ScreenItem(self.diExtractAttr, Dte.Euq, () => new Euq()),
                //批量链接分析
                new ScreenItem(self.diGeneLink, Dte.Gul, () => new Gul()),
                //文件下载
                new ScreenItem(self.diDownFile, Dte.Fbh, () => new Fbh()),
                //文件完整性检测
                new ScreenItem(self.diIntegrity, Dte.Ity, () => new Ity()),
                //包含指定字符串的链接
                new ScreenItem(self.diIncludeLink, Dte.Bqi, () => new Bqi()),
                //提取Json
                new ScreenItem(self.diExtractJson, Dte.Jve, () => new Jve())
            };
            // Form entries have no Dte key, only the menu item and a factory for the form it
            // opens.
            var fms = new List<FormItem>
            {
                //清理缓存
                new FormItem(self.menuClean, () => new ClearCacheForm(0)),
                //设置
                new FormItem(self.menuOpt, () => new SettingsForm()),
                new FormItem(self.miReg, () => new RegisterForm()),
                new FormItem(self.miUserCenter, () => new UserCenterForm()),
                new FormItem(self.miJonUs, () => new JoinUsForm()),
                new FormItem(self.miUpgrade, () => new UpgradeForm(false)),
                new FormItem(self.tsmPlugs, () => new PluginsForm()),
            };
            // The lists are returned as built; factories run only when whoever reads MenuItems
            // invokes them.
            return new MenuItems()
            {
                Screens = mms,
                Forms = fms
            };
        }
    }
}
