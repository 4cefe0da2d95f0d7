/*
 * Translates pages already saved to disk, in place. TranslateFiles returns without doing anything
 * unless GlobalState.A10 equals IndexConstants.I, GlobalState.A15 is false, and one character of
 * the ToMd5() text of Chd.Y matches a substring of a GlobalState.A8 entry. When those checks pass,
 * it builds the Baidu and Google translators and runs TranslateWith once per translator over the
 * whole list. TranslateWith reads each saved file, has TextTranslator convert its text, overwrites
 * the file and then sleeps for the provider's throttle delay. Because each pass rewrites the same
 * files, a later translator reads what the earlier one wrote.
 */
namespace Tool.Handler
{
    using Models;
    using Common;
    using Parse;
    using DwrUtility;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// 文件Handler
    /// </summary>
    internal class FileTranslator
    {
        #region Methods
        #region Summary 翻译主控方法

        /// <summary>
        /// 翻译主控方法
        /// </summary>
        /// <param name="list"></param>
        /// <param name="rpt"></param>
        internal static void TranslateFiles(List<PageResource> list, ReportContext rpt)
        {
            // A null or empty list ends the call before any check or translator lookup.
            if (list == null || list.Count == 0)
            {
                return;
            }
            // Translation runs only when A10 equals IndexConstants.I; any other value goes to the
            // else branch, which returns without translating.
            if (GlobalState.A10 == IndexConstants.I)
            {
                if (GlobalState.A15) //授权验证未通过
                {
                    return;
                }
                var temp = new Ckx
                {
                    //翻译可用机器码
                    McId = Chd.Y,
                    Ticks = GlobalState.A11
                };
                //根据机器码综合算法判断是否通过验证
                var r = GlobalState.A8;
                // j holds the characters of the ToMd5() text of the machine code, so a single
                // element of it can be compared as a one-character string.
                var j = temp.McId.ToMd5().ToArray();
                // A mismatch returns silently, so the caller gets no sign that nothing was
                // translated.
                if (r[IndexConstants.P + IndexConstants.E].Substring(IndexConstants.I, IndexConstants.I) != j[IndexConstants.P + IndexConstants.E + IndexConstants.T].ToString()) //翻译可用机器码
                {
                    return;
                }
            }
            else
            {
                return;
            }
            // Translators are used in a fixed order, Baidu and then Google; a loader that returns
            // null is left out, and with neither available the method does nothing.
            var translators = new List<ITranslator>();
            var baiDuM = BaiduTranslatorLoader.Get();
            if (baiDuM != null)
            {
                translators.Add(baiDuM);
            }
            var tenCentM = GoogleTranslatorLoader.Get();
            if (tenCentM != null)
            {
                translators.Add(tenCentM);
            }
            foreach (var temp in translators)
            {
                TranslateWith(list, rpt, temp);
            }
        }

        /// <summary>
        /// 接着翻译的后置方法
        /// </summary>
        /// <param name="list"></param>
        /// <param name="rpt"></param>
        /// <param name="pm"></param>
        internal static void TranslateWith(List<PageResource> list, ReportContext rpt, ITranslator pm)
        {
            // TextTranslator keeps pm in a static property, so constructing it here changes the
            // provider for every TextTranslator instance.
            var fileTranslate = new TextTranslator(pm);
            var tenCentTransMs = 0;
            // Only a ThrottledTranslationProvider supplies a delay; for any other provider
            // tenCentTransMs stays 0, so the sleeps here and inside Translate do not wait.
            var tenCentM = pm as ThrottledTranslationProvider;
            if (tenCentM != null)
            {
                tenCentTransMs = tenCentM.Ms;
            }
            for (var index = 0; index < list.Count; index++)
            {
                var temp = list[index];

                // number is the 1-based position shown in progress messages; for example, the
                // third of 10 files reports 10 and 3 through Resources.Vt.
                var number = index + 1;

                CommonExtensions.Msg(rpt,
                    string.Format(Resources.Vt,
                        list.Count,
                        number,
                        temp.FilePath + temp.FileName));

                // The path is built by plain concatenation with no separator added, so FilePath
                // must carry its own separators; files that do not exist are skipped without a
                // message.
                var fileSaveDirPath = SaveLocation.GetSaveDirPath() + temp.FilePath + temp.FileName;

                if (File.Exists(fileSaveDirPath))
                {
                    var text = File.ReadAllText(fileSaveDirPath, AppConfig.RequestModel.FileEncoding);

                    // Blank files are left untouched and produce no progress beyond the line
                    // above.
                    if (text.IsWhiteSpace())
                    {
                        continue;
                    }

                    string tran;

                    // The callback forwards TextTranslator's per-segment progress text g, together
                    // with this file's count, position and name.
                    if (fileTranslate.Translate(text, out tran, tenCentTransMs,
                        g =>
                        {
                            CommonExtensions.Msg(rpt, string.Format(Resources.Bg, list.Count, number, g,
                                temp.FilePath + temp.FileName));
                        }))
                    {
                        // A write failure is only logged, and the loop moves on to the next file.
                        try
                        {
                            File.WriteAllText(fileSaveDirPath, tran, AppConfig.RequestModel.FileEncoding);
                        }
                        catch (Exception e)
                        {
                            Logger.Log(Resources.Nu + "\r\n" + e.Message, null);
                        }

                        // The sleep follows a successful translation only, which spaces out
                        // requests between files for throttled providers.
                        Thread.Sleep(tenCentTransMs);
                    }
                    else
                    {
                        //翻译结束
                        Logger.Log(Resources.Bx, null);
                    }
                }
            }
        }

        #endregion
        #endregion
    }
}
