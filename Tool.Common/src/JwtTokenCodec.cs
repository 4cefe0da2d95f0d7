/*
 * Encodes an object as an HS256-signed JWT and decodes a token back to a typed model with its
 * signature checked. Both directions use the same key string.
 */
using JWT;
using JWT.Algorithms;
using JWT.Serializers;
using System;

namespace Tool.Common
{
    internal class JwtTokenCodec {
        internal static string GetToken(object model,string key)
        {
            // A null model gives null, and so does any exception during encoding, so callers must
            // check for null.
            if (model == null)
            {
                return null;
            }

            try
            {
                var al = new HMACSHA256Algorithm();
                var sr = new JsonNetSerializer();
                var en = new JwtBase64UrlEncoder();
                var en2 = new JwtEncoder(al, sr, en);
                string token = en2.Encode(model, key);
                return token;
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static T GetModel<T>(string token,string key)
        {
            // A null, empty or whitespace token returns default(T) without decoding.
            if(string.IsNullOrWhiteSpace(token))
            {
                return default(T);
            }

            IDateTimeProvider provider = null;
            IJwtValidator validator = null;
            IBase64UrlEncoder ur = null;
            HMACSHA256Algorithm hs = null;
            IJsonSerializer en = null;

            try
            {
                en = new JsonNetSerializer();
                provider = new UtcDateTimeProvider();
                validator = new JwtValidator(en, provider);
                ur = new JwtBase64UrlEncoder();
                hs = new HMACSHA256Algorithm();

                var de2 = new JwtDecoder(en, validator, ur, hs);
                // The final true turns on signature verification. An expired token or a bad
                // signature returns default(T); other exceptions are not caught here.
                return de2.DecodeToObject<T>(token, key, true);
            }
            catch (global::JWT.Exceptions.TokenExpiredException)
            {
                return default(T);
            }
            catch(global::JWT.Exceptions.SignatureVerificationException)
            {
                return default(T);
            }
        }
    }
}
