using DwrUtility;
using System.Collections.Generic;
using Tool.Common;
using Tool.Models;

namespace Main
{
    /// <summary>
    /// 清理缓存
    /// </summary>
    internal class Csn
    {
        /// <summary>
        /// 清理缓存
        /// </summary>
        internal static void A()
        {
            // Every name here is deleted relative to GlobalState.D5. Folders and any other files are left
            // untouched.
            var arry = new List<string>();
            arry.Add(Nz.Bm);
            arry.Add(Nz.Na);
            arry.Add(Nz.Yz);
            arry.Add(Nz.Vv);
            arry.Add(Srs.Df);
            arry.Add(Srs.Pz);
            arry.Add(Srs.Rl);

            foreach (var item in arry)
            {
                FileHelper.DeleteFile(GlobalState.D5 + item, false);
            }
        }
    }
}
