/*
 * Signs and reads JWT tokens through JwtTokenCodec with one key, the MD5 of SaveLocation.Dei,
 * computed once per process.
 */
using DwrUtility;

namespace Tool.Common
{
    internal class TokenService
    {
        private static readonly string Key = SaveLocation.Dei.ToMd5();//加密Key

        internal static string GetToken(object model)
        {
            return JwtTokenCodec.GetToken(model, Key);
        }

        internal static T GetModel<T>(string token)
        {
            return JwtTokenCodec.GetModel<T>(token, Key);
        }

    }
}
