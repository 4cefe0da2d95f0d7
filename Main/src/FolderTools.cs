/*
 * Provides two folder-wide tools over the same plumbing: a keyword search over file contents and
 * an extraction of attribute values picked by a CSS selector. Each Bind method gets a
 * BackgroundWorker from CreateWorker and adds a click handler; the click validates the form
 * through Check, builds a rule object and hands it to Start, which runs DoWork and disables the
 * button until RunWorkerCompleted enables it again. DoWork lists the matching files through Files,
 * collects the new matches of each file while reporting progress, and ends with Save, which writes
 * the results and opens them. Progress code 80 carries a status string and 50 a list of new
 * matches.
 */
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
    internal class FolderTools
    {
        /// <summary>
        /// 搜索文件内容
        /// </summary>
        internal static void BindSearch(UserControl self, FolderToolControls m)
        {
            FormExtensions.Dir(m.BtnFolder, m.TbxDir);
            ControlExtensions.Tip(m.TbxWord, Nz.Ho);
            var bgw = CreateWorker(m);

            bgw.DoWork += (a, b) =>
            {
                var obj = (ExportRule)b.Argument;
                // Files returns an empty list when nothing matches; DoWork then ends without Save,
                // so no result folder is made and the last status stays in the box.
                var files = Files(bgw, obj.Dir, obj.Exts);
                if (files.Count == 0)
                {
                    return;
                }

                // list gathers the matches of all files and is what Save writes at the end.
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

                    // The same keyword list goes into a fresh non-built-in RuleSet for each file;
                    // splitting on '|' with empty entries removed turns 'a||b' into the two
                    // keywords a and b.
                    var param = new RuleSet()
                    {
                        IsBuiltIn = false,

                        List = setWords
                    };

                    var result
                    = KeywordLinker.GetKeywordLinks(fileText, param, LinkKind.Er);

                    // Files without matches are skipped and send nothing to the text box.
                    if (result == null || result.Count == 0)
                    {
                        continue;
                    }

                    // Only matches not already collected from earlier files are reported and
                    // added, compared using CommonOptions.IgnoreCaseComparer.
                    var results = result.Except(list, CommonOptions.IgnoreCaseComparer).ToList();
                    // Except also drops repeats within this file's own matches, since it yields
                    // distinct elements; an empty remainder means every match was seen before.
                    if (results.Count == 0)
                    {
                        continue;
                    }

                    //是否显示相对路径
                    if (obj.HasPhrase)
                    {
                        // Each file gets an absolute address under this base, so its matches can
                        // be passed to RelativePathToUrl relative to where the file sits in the
                        // folder.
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

                    // Code 50 shows only this file's new raw matches and replaces the box text,
                    // even when the stored values were converted.
                    bgw.ReportProgress(50, results);
                }

                // Save runs on the worker thread after all files; case variants still in list are
                // removed there.
                Save(bgw, list);
            };

            m.BtnSearch.Click += (a, b) =>
            {
                if (!Check(self, m, out var exts, out var dir))
                {
                    return;
                }

                // The keyword check comes after Check, so a missing extension or folder is
                // reported first.
                var word = m.TbxWord.Text.Trim();
                if (word.IsWhiteSpace())
                {
                    FormExtensions.Message(self, Nz.Zr, 1000);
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


                Start(bgw, m, param);
            };
        }

        /// <summary>
        /// 提取属性值: the values of the attributes of the nodes that the selector finds, each wrapped in Pre and End.
        /// </summary>
        internal static void BindAttributeExtraction(UserControl self, AttributeToolControls m)
        {
            FormExtensions.Dir(m.BtnFolder, m.TbxDir);
            var bgw = CreateWorker(m);

            bgw.DoWork += (a, b) =>
            {
                var obj = (ExtractRule)b.Argument;
                var files = Files(bgw, obj.Dir, obj.Exts);
                if (files.Count == 0)
                {
                    return;
                }

                var list = new List<string>();
                for (int i = 0; i < files.Count; i++)
                {
                    var f = files[i];
                    bgw.ReportProgress(80, string.Format(Nz.Rt, i + 1, files.Count, f));

                    // QueryHtmlAttributes may return null; the ?. below turns that into a skipped
                    // file.
                    var result = CommonExtensions.QueryHtmlAttributes(FileHelper.ReadText(f), obj.Options);
                    // Values are wrapped before comparing, so with Pre '[' and End ']' a value x
                    // becomes [x] and is dropped if [X] was already collected.
                    var results = result?.Select(p => obj.Pre + p + obj.End).Except(list, CommonOptions.IgnoreCaseComparer).ToList();
                    if (results == null || results.Count == 0)
                    {
                        continue;
                    }

                    list.AddRange(results);
                    bgw.ReportProgress(50, results);
                }

                Save(bgw, list);
            };

            m.BtnSearch.Click += (a, b) =>
            {
                if (!Check(self, m, out var exts, out var dir))
                {
                    return;
                }

                var query = m.TbxQuery.Text.Trim();
                // Blank text and a selector that IsValidSelector rejects both get the same message
                // and put the focus back in the box.
                if (query.IsWhiteSpace() || !query.IsValidSelector())
                {
                    FormExtensions.Message(self, "请输入有效的选择器", 1000);
                    m.TbxQuery.Select();
                    return;
                }

                // Attributes are separated by '|', like the search's keywords.
                var attr = m.TbxAttr.Text.Split('|').Select(p => p.Trim()).Where(p => p.HasValue()).ToList();
                if (attr.Count == 0)
                {
                    FormExtensions.Message(self, "请输入属性", 1000);
                    m.TbxAttr.Select();
                    return;
                }

                // Pre and End are taken untrimmed, so spaces in them reach the output.
                Start(bgw, m, new ExtractRule
                {
                    Exts = exts,
                    Dir = dir,
                    Options = new ExtractOptions { Query = query, Attr = attr, AcceptAll = m.CbxAll.Checked },
                    Pre = m.TbxPre.Text,
                    End = m.TbxEnd.Text
                });
            };
        }

        /// <summary>The files of dir whose extension is one of exts.</summary>
        private static List<string> Files(BackgroundWorker bgw, string dir, List<string> exts)
        {
            bgw.ReportProgress(80, Nz.Gz);
            // A file is kept when its lowercased extension equals an entry of exts; the empty
            // entry added for CbxNo matches files without an extension, since GetExtension returns
            // an empty string for them.
            var files = DirectoryHelper.GetFiles(dir, "*").
            Join(exts, p => Path.GetExtension(p)?.ToLower(), p => p, (p, q) => p).ToList();

            bgw.ReportProgress(80, string.Format(Nz.Mr, files.Count));
            return files;
        }

        /// <summary>The results, once each, in parts of 20000 lines under a new result folder, which is opened.</summary>
        private static void Save(BackgroundWorker bgw, List<string> list)
        {
            // If the result folder exists a numeric suffix counts up: with resultDir and
            // resultDir_1 present, finalDir becomes resultDir_2, so earlier runs are never
            // overwritten.
            var resultDir = GlobalState.D5 + Nz.Js + Zz.ResultFolder;
            var finalDir = resultDir;
            var ct = 0;
            while (Directory.Exists(finalDir))
            {
                ct += 1;
                finalDir = $"{resultDir}_{ct}";
            }

            finalDir.CreateDir();
            // Entries that differ only by case collapse to one before writing.
            var list2 = list.Distinct(CommonOptions.IgnoreCaseComparer).ToList();

            var part = 0;
            // Every 20000 lines go to one part file named through Nz.Fr with a number counted from
            // 1; 45000 results give parts 1, 2 and 3, the last holding 5000 lines.
            list2.ForBatch(20000, items =>
            {
                File.WriteAllText(string.Format(Nz.Fr, finalDir, ++part), string.Join("\r\n", items));
            });

            bgw.ReportProgress(80, string.Format(Nz.Xv, list2.Count, finalDir));

            //打开目录
            FileActions.Open(finalDir);

            // The folder is always opened; the file named by Nz.Qw is opened as well when it
            // exists.
            var finalFile = finalDir + Nz.Qw;
            if (File.Exists(finalFile))
            {
                FileActions.Open(finalFile);
            }
        }

        /// <summary>A worker that shows its progress in m.TbxMsg and gives the search button back when it ends.</summary>
        private static BackgroundWorker CreateWorker(FolderToolControls m)
        {
            var bgw = new BackgroundWorker
            {
                WorkerReportsProgress = true
            };

            // Codes other than 50 and 80 are ignored; 50 expects a List<string> as UserState.
            bgw.ProgressChanged += (a, b) =>
            {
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
                // An exception thrown in DoWork arrives here as b.Error and replaces the box text;
                // the button is restored either way.
                if (b.Error != null) m.TbxMsg.Text = b.Error.Message;
                m.BtnSearch.Enabled = true;
                m.BtnSearch.Text = Nz.Kt;
            };
            return bgw;
        }

        /// <summary>The chosen extensions and the folder; false, with a message, when either is missing.</summary>
        private static bool Check(UserControl self, FolderToolControls m, out List<string> exts, out string dir)
        {
            // dir stays null whenever false is returned before the folder is read.
            dir = null;
            exts = new List<string>();
            if (m.CbxHtml.Checked)
            {
                exts.Add(PageExtensions.Default);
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
                // The empty string selects files without an extension in Files.
                exts.Add("");
            }
            if (exts.Count == 0)
            {
                FormExtensions.Message(self, Nz.Gn, 1000);
                return false;
            }

            dir = m.TbxDir.Text.Trim();
            // A blank folder only moves the focus to the box, with no message, unlike the other
            // failures.
            if (dir.IsWhiteSpace())
            {
                m.TbxDir.Focus();
                return false;
            }

            if (!Directory.Exists(dir))
            {
                FormExtensions.Message(self, Nz.Vb, 1000);
                m.TbxDir.Select();
                return false;
            }

            return true;
        }

        /// <summary>Starts the run; the search button waits for its end.</summary>
        private static void Start(BackgroundWorker bgw, FolderToolControls m, object param)
        {
            // The button is disabled right after starting, which keeps another click from calling
            // RunWorkerAsync while this worker is busy.
            bgw.RunWorkerAsync(param);

            m.BtnSearch.Enabled = false;
            m.BtnSearch.Text = Nz.Ce;
        }
    }
}
