/*
 * Builds and reads opaque string tokens that carry a signed JWT payload. CreateToken draws a
 * random number and hashes its decimal form with MD5; the DES key and IV are cut from that hash
 * and a fixed prefix, and the JWT is signed and then DES-encrypted. The number is written in clear
 * in front of the ciphertext. ParseToken checks the token's shape, reads the number back, derives
 * the same key and IV, then decrypts and verifies. Any failure gives default(T).
 */
using DwrUtility;
using DwrUtility.Randoms;
using JWT;
using JWT.Serializers;
using System;
using System.Linq;
using Tool.Models;
namespace Tool.Common
{
    internal class TokenProtector
    {
        //加密
        internal static string CreateToken<T>(T m)
        {
            var n = RandomHelper.New(int.Parse(TokenSettings.Rv), int.Parse(TokenSettings.Ha)); //随机数.
            var ko = n.ToString().ToMd5();
            var ks = TokenSettings.Ge.Split('|').Select(int.Parse).ToList();
            // The offsets come from the Ge list; ParseToken reads its offsets from Dh, and both
            // lists must select the same key and IV positions for a token to round-trip.
            string k = (TokenSettings.Nc + ko).Substring(ks[IntegerValues.SeventhValue], ks[IntegerValues.EighthValue]); //截取
            string iv = ko.Substring(ks[IntegerValues.NinthValue], ks[IntegerValues.TenthValue]); //截取
            var an = new JwtCodec(k).EncodeJwt(m);
            var c = EncryptionHelper.EncryptDes(an, iv); //加密 
            // Layout: random number, separator Le, DES ciphertext, then the single marker
            // character Ck at the end.
            return string.Format("{0}{1}{2}{3}", n, TokenSettings.Le, c, TokenSettings.Ck);
        }
        //解密
        internal static T ParseToken<T>(string s)
        {
            var ks = TokenSettings.Id.Split('|').Select(int.Parse).ToArray();
            try
            {
                if (string.IsNullOrWhiteSpace(s)) return default(T);
                var l = s.Length;
                // Shape checks run before any decryption: minimum length, presence of the
                // separator, and a last character equal to Ck after upper-casing.
                if (l < ks[IntegerValues.SeventhValue]) return default(T);
                bool h = s.IsContains(TokenSettings.Le);
                if (!h) return default(T);
                var b = s.LastOrDefault().ToString().ToUpper();
                if (b != TokenSettings.Ck) return default(T);
                int n = s.Substring(ks[IntegerValues.EighthValue], ks[IntegerValues.NinthValue]).ToInt();
                // The number read at a fixed position must lie in the configured range, because it
                // is the only input to the key and IV derivation.
                if (n < ks[IntegerValues.TenthValue] || n > ks[IntegerValues.ThirdValue]) return default(T);
                var kn = TokenSettings.Dh.Split('|').Select(int.Parse).ToArray();
                // The ciphertext is cut out by fixed offsets from both ends, skipping the leading
                // number and separator and the trailing marker.
                var enc = s.Substring(kn[IntegerValues.SeventhValue], s.Length - kn[IntegerValues.EighthValue]);
                var ld = (n.ToString()).ToMd5();
                string key = (TokenSettings.Nc + ld).Substring(kn[IntegerValues.NinthValue], kn[IntegerValues.TenthValue]);
                string iv = ld.Substring(kn[IntegerValues.ThirdValue], kn[IntegerValues.FourthValue]);
                var dew = EncryptionHelper.DecryptDes(enc, iv);
                var dm = new JwtCodec(key).DecodeJwt<T>(dew);
                return dm;
            }
            catch (Exception)
            {
                // Failed decryption, parsing or unexpected JWT errors all end here, so callers
                // only ever see default(T) for a bad token.
                return default(T);
            }
        }
    }
    /// <summary>
    /// Signs and verifies JWTs with HMAC-SHA256 using the key given at construction.
    /// </summary>
    internal class JwtCodec
    {
        internal JwtCodec(string key) { Key = key; }
        private string Key { get; }
        internal string EncodeJwt(object payload)
        {
            var q = new JWT.Algorithms.HMACSHA256Algorithm();
            IJsonSerializer d = new JsonNetSerializer();
            JWT.IBase64UrlEncoder b = new JwtBase64UrlEncoder();
            IJwtEncoder e = new JwtEncoder(q, d, b);
            var data = e.Encode(payload, Key);
            return data;
        }
        internal T DecodeJwt<T>(string token)
        {
            try
            {
                IJsonSerializer s = new JsonNetSerializer();
                JWT.IDateTimeProvider dp = new UtcDateTimeProvider();
                IJwtValidator val = new JwtValidator(s, dp);
                JWT.IBase64UrlEncoder b = new JwtBase64UrlEncoder();
                IJwtDecoder dec = new JwtDecoder(s, val, b, new JWT.Algorithms.HMACSHA256Algorithm());
                // Passing true enables signature verification, and JwtValidator also checks time
                // claims such as exp against UTC now.
                var j = dec.DecodeToObject<T>(token, Key, true);
                return j;
            }
            catch (JWT.Exceptions.TokenExpiredException)
            {
                // Expired and badly signed tokens give default(T) here; other decode errors reach
                // the caller.
                return default(T);
            }
            catch (JWT.Exceptions.SignatureVerificationException)
            {
                return default(T);
            }
        }
    }
}
