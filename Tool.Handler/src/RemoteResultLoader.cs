/*
 * Fetches a result from remote endpoints. LoadLicensedResult checks GlobalState, builds a token
 * from SaveLocation.Dei and the first A8 entry, and passes a local file plus that token to
 * FileUploader.UploadFirst with every Endpoints.GetB3 address. ParseResult then turns the reply
 * text into a LoadResult. Failed checks and parse failures come back as a LoadResult with A false
 * and an ErrorMessages text in B.
 */
namespace Tool.Handler
{
    using Common;
    using Models;
    using System;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// 获取检查结果
    /// </summary>
    internal class RemoteResultLoader
    {
        #region Summary 获取查新结果

        /// <summary>
        /// 获取查新结果
        /// </summary>
        /// <returns></returns>
        internal LoadResult LoadLicensedResult()
        {
            // A missing or empty A8, a missing file and an unexpected A10 all yield the same Pq
            // message, so a caller cannot tell these cases apart.
            if (GlobalState.A8 == null || GlobalState.A8.Length == 0)
            {
                return Fail(ErrorMessages.Pq);
            }

            var filePath = GlobalState.D5 + LicenseFiles.A2();

            if (!File.Exists(filePath) || GlobalState.A10 != IndexConstants.I)
            {
                return Fail(ErrorMessages.Pq);
            }

            var body = TokenService.GetToken(new LicenseRequest
            {
                A = SaveLocation.Dei,
                B = GlobalState.A8[0]
            });

            // Trailing slashes are trimmed from each base address before ErrorMessages.Ip is
            // appended, so an address written with or without a final slash gives the same URL.
            var uploader = new FileUploader(Endpoints.GetB3
                .Select(p => CommonExtensions.TrimEndSlashes(p) + ErrorMessages.Ip)
                .ToList());

            var result = uploader.UploadFirst(filePath, body);

            return ParseResult(result);
        }

        /// <summary>
        /// 反射查新分析
        /// </summary>
        /// <param name="queryResult"></param>
        /// <returns></returns>
        private LoadResult ParseResult(string queryResult)
        {
            // An empty or whitespace reply is reported as Vk, separately from a reply that parses
            // but carries no data.
            if (string.IsNullOrWhiteSpace(queryResult))
            {
                return Fail(ErrorMessages.Vk);
            }

            try
            {
                var queryResultEntity = CommonExtensions.ToDeserialize<ResponseMessage>(queryResult);

                // Data is only dereferenced after Code is 0; a null Data throws inside the try and
                // ends up as the Nt failure.
                if (queryResultEntity == null || queryResultEntity.Code != 0
                    || string.IsNullOrWhiteSpace(queryResultEntity.Data.Text))
                {
                    return Fail(ErrorMessages.Gd);
                }

                // TokenService decodes Data.Text into the LoadResult that goes back to the caller.
                return TokenService.GetModel<LoadResult>(queryResultEntity.Data.Text);
            }
            catch (Exception e)
            {
                // Exceptions from deserializing or decoding are reported as Nt rather than
                // propagated.
                return Fail(ErrorMessages.Nt, e);
            }
        }

        /// <summary>
        /// 设置失败查询
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private LoadResult Fail(string msg, Exception e = null)
        {
            return new LoadResult
            {
                A = false,
                B = msg
            };
        }

        #endregion
    }
}
