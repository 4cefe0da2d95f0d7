using DwrUtility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Tool.Common;
using Tool.Models;
using Tool.Handler;

namespace Main
{
    /// <summary>
    /// 搜索文件内容
    /// </summary>
    internal class Euu
    {
        /// <summary>
        /// 搜索文件内容
        /// </summary>
        internal static void A(UserControl self, Eum m)
        {
            // One worker is shared for the whole control. The search button is disabled while it
            // runs, which prevents it from being started twice.
            Oen.Dir(m.BtnFolder, m.TbxDir);
            Oet.Tip(m.TbxWord, Nz.Ho);
            var bgw = new BackgroundWorker
            {
                WorkerReportsProgress = true
            };

            bgw.DoWork += (a, b) =>
            {
                var obj = (ExportRule)b.Argument;
                bgw.ReportProgress(80, Nz.Gz);
                // Files are kept only when their lowercased extension exactly matches an entry in
                // Exts. An empty entry matches files that have no extension.
                var files = DirectoryHelper.GetFiles(obj.Dir, "*").
                Join(obj.Exts, p => Path.GetExtension(p)?.ToLower(), p => p, (p, q) => p).ToList();

                bgw.ReportProgress(80, string.Format(Nz.Mr, files.Count));
                if (files.Count == 0)
                {
                    return;
                }

                var list = new List<string>();

                //搜索关键字
                var setWords = obj.Word.Split(new char[] { '|' },

                    StringSplitOptions.RemoveEmptyEntries).ToList();

                for (int i = 0; i < files.Count; i++)
                {
                    var f = files[i];
                    bgw.ReportProgress(80, string.Format(Nz.Rt, i + 1, files.Count, f));

                    //文件内容
                    var fileText = FileHelper.ReadText(f);

                    var param = new RuleSet()
                    {
                        Ai = false,

                        List = setWords
                    };

                    var result
                    = KeywordLinker.GetKeywordLinks(fileText, param, Ele.Er);

                    if (result == null || result.Count == 0)
                    {
                        continue;
                    }

                    // Only matches not already collected from earlier files are reported and
                    // added, compared using CommonOptions.Sc.
                    var results = result.Except(list, CommonOptions.Sc).ToList();
                    if (results.Count == 0)
                    {
                        continue;
                    }

                    //是否显示相对路径
                    if (obj.HasPhrase)
                    {
                        // A placeholder host turns each file path into an absolute Uri, so that
                        // matches can be resolved relative to where the file sits in the folder.
                        var dir = "http://www.demo.com";
                        var path = f.Replace(obj.Dir.TrimEndSlash(), "").Replace("\\", "/");

                        var url = new Uri(dir + path);

                        var r2 = results.Select(p =>
                        {
                            return url.RelativePathToUrl(p);
                        }).ToList();

                        list.AddRange(r2);
                    }
                    else
                    {
                        list.AddRange(results);
                    }

                    bgw.ReportProgress(50, results);
                }

                var resultDir = GlobalState.D5 + Nz.Js + Zz.Mf;
                var finalDir = resultDir;
                var ct = 0;
                // An existing results folder is never overwritten; the code tries names ending in
                // _1, _2 and so on until a free one is found.
                while (Directory.Exists(finalDir))
                {
                    ct += 1;
                    finalDir = $"{resultDir}_{ct}";
                }

                finalDir.CreateDir();
                var list2 = list.Distinct(CommonOptions.Sc).ToList();

                var part = 0;
                // The output is split into files of 20000 lines each; for example, 45000 results
                // produce parts 1, 2 and 3.
                list2.ForBatch(20000, items =>
                {
                    File.WriteAllText(string.Format(Nz.Fr, finalDir, ++part), string.Join("\r\n", items));
                });

                bgw.ReportProgress(80, string.Format(Nz.Xv, list2.Count, finalDir));

                //打开目录
                Cds.Ps(finalDir);

                var finalFile = finalDir + Nz.Qw;
                if (File.Exists(finalFile))
                {
                    Cds.Ps(finalFile);
                }
            };

            bgw.ProgressChanged += (a, b) =>
            {
                // Progress 50 carries a list of matches for one file, and progress 80 carries a
                // status string.
                if (b.ProgressPercentage == 50)
                {
                    var list = (List<string>)b.UserState;
                    m.TbxMsg.Text = string.Join("\r\n", list);
                }
                else if (b.ProgressPercentage == 80)
                {
                    m.TbxMsg.Text = b.UserState.ToString();
                }
            };

            bgw.RunWorkerCompleted += (a, b) =>
            {
                m.BtnSearch.Enabled = true;
                m.BtnSearch.Text = Nz.Kt;
            };

            m.BtnSearch.Click += (a, b) =>
            {
                var exts = new List<string>();
                if (m.CbxHtml.Checked)
                {
                    exts.Add(Ku.Uk);
                }
                if (m.CbxJs.Checked)
                {
                    exts.Add(Ck.Nq);
                }
                if (m.CbxCss.Checked)
                {
                    exts.Add(Ck.Uy);
                }
                if (m.CbxNo.Checked)
                {
                    // An empty string here selects files that have no extension.
                    exts.Add("");
                }
                if (exts.Count == 0)
                {
                    Oen.Message(self, Nz.Gn, 1000);
                    return;
                }

                var dir = m.TbxDir.Text.Trim();
                if (dir.IsWhiteSpace())
                {
                    m.TbxDir.Focus();
                    return;
                }

                if (!Directory.Exists(dir))
                {
                    Oen.Message(self, Nz.Vb, 1000);
                    m.TbxDir.Select();
                    return;
                }

                var word = m.TbxWord.Text.Trim();
                if (word.IsWhiteSpace())
                {
                    Oen.Message(self, Nz.Zr, 1000);
                    m.TbxWord.Select();
                    return;
                }

                var param = new ExportRule()
                {
                    Exts = exts,

                    Dir = dir,

                    Word = word,

                    HasPhrase = m.CbxPh.Checked
                };


                bgw.RunWorkerAsync(param);

                m.BtnSearch.Enabled = false;
                m.BtnSearch.Text = Nz.Ce;
            };
        }

    }
}
