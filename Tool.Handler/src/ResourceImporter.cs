/*
 * Exports only pictures, background images and files. It loads picture and background image
 * records whose FileCustomType is Pd, plus all file records, and runs a check on GlobalState that
 * can end the run early. It then drops items whose temp copies fail CmsService.PassesSizeFilters
 * and hands the catalog to ResourceExporter in the order Picture, BgImg, File.
 */
using System.Linq;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;

namespace Tool.Handler
{
    /// <summary>
    /// 图片获取
    /// </summary>
    internal class ResourceImporter
    {
        private static readonly UrlDataAccess UrlData = new UrlDataAccess();

        /// <summary>
        /// 图片获取
        /// </summary>
        internal static void ImportResources(ReportContext rpt)
        {
            /**********  实例化任务配置模型  **********/
            var dataModel = new AssetCatalog
            {
                PictureResources = UrlData.GetList<PictureResource>().Where(p => p.FileCustomType == (int)FileCustomKind.Pd).ToList(),
                BgImageResources = UrlData.GetList<BackgroundImageResource>().Where(p => p.FileCustomType == (int)FileCustomKind.Pd).ToList(),
                FileResources = UrlData.GetList<FileResource>()
            };
            // When A10 equals I, nothing is exported if A15 is set. Nothing is exported either if
            // a substring of A8 at index O + E differs from a substring of the Id of the A9 record
            // at index O, after ordering by ToSqlGui.
            if (GlobalState.A10 == IndexConstants.I)
            {
                if (GlobalState.A15)
                {
                    return;
                }
                var urlArray = GlobalState.A8;
                var arr = GlobalState.A9.OrderBy(p => CommonExtensions.ToSqlGui(p.Id)).ToList();
                if (urlArray[IndexConstants.O + IndexConstants.E].Substring(IndexConstants.U, IndexConstants.I) != arr[IndexConstants.O].Id.ToString().Substring(IndexConstants.P, IndexConstants.I))
                {
                    return;
                }
            }
            else
            {
                // In the other case G14, G15 and G16 are each set to two integers parsed from
                // MimeTypes strings. int.Parse throws if any of them is not a number.
                GlobalState.G14 = new[] { MimeTypes.Ql, MimeTypes.Aw }.Select(int.Parse).ToArray();
                GlobalState.G15 = new[] { MimeTypes.Ql, MimeTypes.Aw }.Select(int.Parse).ToArray();
                GlobalState.G16 = new[] { MimeTypes.Ql, MimeTypes.Jc }.Select(int.Parse).ToArray();
            }
            /**********  删除无效的文件 重新读取  **********/
            if (dataModel.PictureResources.Count > 0)
            {
                // Each list is filtered on its temp copy's path under GlobalState.D5. The Count
                // checks only avoid rebuilding empty lists.
                dataModel.PictureResources = dataModel.PictureResources.Where(item => CmsService.PassesSizeFilters(GlobalState.D5 + item.TempFilePath + item.TempFileName)).ToList();
            }
            if (dataModel.BgImageResources.Count > 0)
            {
                dataModel.BgImageResources = dataModel.BgImageResources.Where(item => CmsService.PassesSizeFilters(GlobalState.D5 + item.TempFilePath + item.TempFileName)).ToList();
            }
            if (dataModel.FileResources.Count > 0)
            {
                dataModel.FileResources = dataModel.FileResources.Where(item => CmsService.PassesSizeFilters(GlobalState.D5 + item.TempFilePath + item.TempFileName)).ToList();
            }
            // The three exports run one after another, and each one applies SkipExisting and its
            // own task limit.
            ResourceExporter.Picture(dataModel, rpt);
            ResourceExporter.BgImg(dataModel, rpt);
            ResourceExporter.File(dataModel, rpt);
        }
    }
}
