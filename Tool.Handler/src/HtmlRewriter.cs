using DwrUtility;
using System;
using System.Collections.Generic;
using System.IO;
using Tool.Common;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// Rewrites saved pages in place for the L1 modes 1 to 4. Modes 1 and 3 touch only depth-1
    /// pages, and modes 2 and 4 touch every page.
    /// </summary>
    internal class HtmlRewriter
    {
        /// <summary>
        /// One lock covers every read and write, so parallel items never touch files at the same
        /// time. Parsing runs outside the lock.
        /// </summary>
        private static readonly object Obj = new object();
        internal static void RewriteFiles(List<PageResource> rs, ReportContext rpt)
        {
            if (rs == null || rs.Count == 0) { return; }
            // Any L1 outside 1 to 4 means no rewrite, so the method returns before reading a file.
            if (AppConfig.C.L1 < 1 || AppConfig.C.L1 > 4) { return; }
            if (!GlobalState.A19) { return; }

            int batchCount = 100;
            List<CharPair> pairs = new List<CharPair>();
            // This assumes In is at least as long as Ar, because the pairs are made index by
            // index.
            for (int i = 0; i < CharMapping.Ar.Length; i++)
            {
                pairs.Add(new CharPair() { First = CharMapping.Ar[i], Second = CharMapping.In[i] });
            }
            // Files are handled in batches of 100, so 250 pages make three batches. ib and ie are
            // used only in the progress text.
            rs.ForBatch(batchCount, (items, ib, ie) =>
            {
                items.ForeachAsync((item) =>
                {
                    var physicalPath = SaveLocation.GetSaveDirPath() + item.FilePath + item.FileName;
                    // A page that was listed but never saved is skipped without a message.
                    if (!File.Exists(physicalPath)) { return; }

                    #region File讀取
                    string html = string.Empty;
                    lock (Obj)
                    {
                        #region Read
                        html = File.ReadAllText(physicalPath, AppConfig.RequestModel.FileEncoding);
                        #endregion
                    }
                    // Empty or whitespace pages are left untouched and not reported.
                    if (html.IsWhiteSpace()) { return; }
                    #endregion

                    #region HtmlParse
                    string theHtml = ConvertHtml(html, item, pairs);
                    #endregion

                    #region File存檔
                    string failed = string.Empty;
                    lock (Obj)
                    {
                        #region Write
                        try
                        {
                            File.WriteAllText(physicalPath, theHtml, AppConfig.RequestModel.FileEncoding);
                        }
                        catch (Exception)
                        {
                            failed = FileMessages.Gf;
                        }
                        #endregion
                    }
                    #endregion
                    CommonExtensions.Msg(rpt, string.Format(FileMessages.Da, ib, ie, rs.Count, failed, item.FilePath, item.FileName));
                });
            }, null);
        }
        /// <summary>
        /// The second argument of HtmlConverter.SwapChars is true for modes 1 and 2 and false for modes 3
        /// and 4.
        /// </summary>
        private static string ConvertHtml(string html, PageResource obj, List<CharPair> pairs)
        {
            if (AppConfig.C.L1 == 1)
            {
                if (obj.Depth == 1)
                {
                    html = HtmlConverter.SwapChars(html, true, pairs);
                }
            }
            else if (AppConfig.C.L1 == 2)
            {
                html = HtmlConverter.SwapChars(html, true, pairs);
            }
            else if (AppConfig.C.L1 == 3)
            {
                if (obj.Depth == 1)
                {
                    html = HtmlConverter.SwapChars(html, false, pairs);
                }
            }
            else if (AppConfig.C.L1 == 4)
            {
                html = HtmlConverter.SwapChars(html, false, pairs);
            }
            return html;
        }
    }
}
