/*
 * Checks a signed token held in A8 against a key built from A8 and A9, and then either marks the
 * state as verified or clears A8 and A9. VerifyLicense builds the key, hands the token to
 * TokenDecoder, and compares the decoded McId and End with A7 and A11. TokenDecoder verifies an
 * HMAC-SHA256 JWT and turns an expired or wrongly signed token into default(T).
 */
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using Tool.Models;
using JWT;
using JWT.Algorithms;
using JWT.Serializers;
using DwrUtility;

namespace Tool.Common
{
    internal class LicenseChecker
    {
        internal static void VerifyLicense()
        {
            // When A8 or A9 is missing, the method returns with no change, leaving A10 and A19 as
            // they were.
            if (GlobalState.A8 == null || GlobalState.A8.Length == 0)
            {
                return;
            }

            if (GlobalState.A9 == null || GlobalState.A9.Count <= 0)
            {
                return;
            }

            List<string> list1 = new List<string>();
            // The first half of the key is the last character of each A8 entry from index
            // ThirdValue through FirstValue + FourthValue. The second half is the last character
            // of each record's B, in SqlGuid order.
            for (int i = IntegerValues.ThirdValue; i <= IntegerValues.FirstValue + IntegerValues.FourthValue; i++)
            {
                list1.Add(GlobalState.A8[i].Last().ToString());
            }

            // SqlGuid compares GUIDs in SQL Server byte order, so this order can differ from
            // sorting the Guid values directly.
            List<ItemRecord> csgs = GlobalState.A9.OrderBy(p => new SqlGuid(p.Id)).ToList();
            List<string> list2 = new List<string>();
            foreach (ItemRecord k in csgs)
            {
                list2.Add(k.B.Last().ToString());
            }

            string key = string.Join("", list1) + string.Join("", list2);

            Rif r = TokenDecoder.DecodeToken<Rif>(GlobalState.A8[IntegerValues.EighthValue], key);
            // The token is rejected when it fails to decode, names a different McId, has an End
            // not after A11, or when A11 is not after TrialStart's ticks. Rejection clears A8 and
            // A9 and leaves A10 and A19 untouched.
            if (r == null || GlobalState.A7 != r.McId || r.End <= GlobalState.A11 || GlobalState.A11 <= TrialThrottle.TrialStart.Ticks)
            {
                GlobalState.A8 = null;
                GlobalState.A9 = null;
            }
            else
            {
                // Success sets the two values that DelayCalculator, ProxyConfig, RuleCache and the
                // loaders test before using settings.
                GlobalState.A10 = IntegerValues.EighthValue;
                GlobalState.A19 = true;
            }
        }
    }

    internal class TokenDecoder
    {
        public static T DecodeToken<T>(string token, string key)
        {
            try
            {
                var serializer = new JsonNetSerializer();
                var provider = new UtcDateTimeProvider();
                var validator = new JwtValidator(serializer, provider);
                var urlEncoder = new JwtBase64UrlEncoder();
                var decoder = new JwtDecoder(serializer, validator, urlEncoder, new HMACSHA256Algorithm());

                // verify: true checks the signature with key and, through JwtValidator, the
                // token's time claims. Exceptions other than the two caught below, such as those
                // from a malformed token, propagate to the caller.
                T received = decoder.DecodeToObject<T>(token, key, verify: true);

                return received;
            }
            catch (JWT.Exceptions.TokenExpiredException)
            {
                return default(T);
            }
            catch (JWT.Exceptions.SignatureVerificationException)
            {
                return default(T);
            }
        }
    }
}
