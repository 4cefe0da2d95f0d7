using DwrUtility;
using System.Collections.Generic;
using Tool.Common;
using Tool.Models;

namespace Main
{
    /// <summary>
    /// 清理缓存
    /// </summary>
    internal class CacheCleaner
    {
        /// <summary>
        /// 清理缓存
        /// </summary>
        internal static void Clear()
        {
            // Every name here is deleted relative to GlobalState.D5. Folders and any other files are left
            // untouched.
            var files = new List<string>();
            files.Add(Nz.Bm);
            files.Add(Nz.Na);
            files.Add(Nz.Yz);
            files.Add(Nz.Vv);
            files.Add(Srs.Df);
            files.Add(Srs.Pz);
            files.Add(Srs.Rl);

            foreach (var item in files)
            {
                FileHelper.DeleteFile(GlobalState.D5 + item, false);
            }
        }
    }
}
