/*
 * Checks a key string locally and then trades it with remote endpoints for two license files
 * written under GlobalState.D5. Validate rejects a blank key, a key shorter than a length taken
 * from Uis.A1 or not ending with the Start suffix, and a key whose inner slice fails Reg, before
 * any request is made. RequestLicense signs a payload and posts it, then unwraps a signed reply
 * that carries a password and a list of key/value pairs. It adds one pair value to the same
 * payload and posts again for raw bytes, then stores those bytes and a protected copy of the
 * pairs. ResetSettings is independent and only touches the stored SiteSettings record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tool.Models;
using DwrUtility;
using Tool.Common;
using System.IO;
using Tool.DataAccess;

namespace Tool.Handler
{
    internal class AuthValidator
    {
        /// <summary>
        /// Suffix that every accepted key must end with; it is read again from Ui.A1 on each
        /// access.
        /// </summary>
        private static string Start
        {
            get { return Ui.A1(); }
        }
        /// <summary>
        /// Compiled once and shared by all instances; it is matched against a slice of the key, not
        /// the whole key.
        /// </summary>
        private static readonly Regex Reg = new Regex(Ui.A2());

        internal bool Validate(string a, out string mg)
        {
            // mg stays null on every failure except a refusal message sent by the server.
            mg = null;
            if (string.IsNullOrWhiteSpace(a))
            {
                return false;
            }
            // One list supplies all offsets: index U is the minimum key length, and E and R are
            // the start and length of the slice that Reg checks.
            List<int> b = Uis.A1();
            if (a.Length < b[IndexConstants.U] || !a.EndsWith(Start))
            {
                return false;
            }
            string c = a.Substring(b[IndexConstants.E], b[IndexConstants.R]);
            if (!Reg.IsMatch(c))
            {
                return false;
            }
            return RequestLicense(a, out mg);
        }

        private bool RequestLicense(string a, out string mg)
        {
            mg = null;
            string d = SaveLocation.Dei;
            // This payload object is signed twice; its D field is set only before the second
            // request.
            AuthPayload re = new AuthPayload()
            {
                A = d,
                B = a,
                C = GlobalState.E2
            };
            SignedEnvelope c = new SignedEnvelope()
            {
                S = TokenService.GetToken(re)
            };
            // Trailing slashes are trimmed from each base endpoint before the GetC1 path is
            // appended, so bases with and without a final slash give the same URL.
            FailoverClient pos = new FailoverClient(Endpoints.GetB3.Select(p => CommonExtensions.TrimEndSlashes(p) + Endpoints.GetC1()).ToList());
            string res = pos.PostModelForContent(c);
            if (string.IsNullOrWhiteSpace(res))
            {
                return false;
            }
            try
            {
                ResponseMessage rm = CommonExtensions.ToDeserialize<ResponseMessage>(res);
                // Only code 0 with non-empty Data.Text is accepted; that text is itself a token
                // that TokenService.GetModel decodes.
                if (rm == null || rm.Code != 0 || string.IsNullOrWhiteSpace(rm.Data?.Text))
                {
                    return false;
                }
                ReportResponse rmd = TokenService.GetModel<ReportResponse>(rm.Data.Text);
                if (rmd == null)
                {
                    return false;
                }
                // A non-empty Msg counts as a refusal: it is handed back through mg and the method
                // returns false.
                if (rmd.Msg.HasValue())
                {
                    mg = rmd.Msg;
                    return false;
                }
                // At least 10 pairs are required before the pair at index U is read for the second
                // request.
                if (string.IsNullOrWhiteSpace(rmd.Password) || rmd.KeyValuePairs == null || rmd.KeyValuePairs.Count < 10)
                {
                    return false;
                }
                re.D = rmd.KeyValuePairs[IndexConstants.U];
                SignedEnvelope cp = new SignedEnvelope()
                {
                    S = TokenService.GetToken(re)
                };
                FailoverClient pos2 = new FailoverClient(Endpoints.GetB3.Select(p => CommonExtensions.TrimEndSlashes(p) + Endpoints.GetC2()).ToList());
                byte[] rb2 = pos2.PostModelForBytes(cp);
                if (rb2 == null)
                {
                    return false;
                }
                string dir = GlobalState.D5;
                // The second reply's bytes are written unchanged to the LicenseFiles.A2 name in
                // D5, and any earlier copy is deleted first.
                string b2 = dir + LicenseFiles.A2();
                if (File.Exists(b2))
                {
                    File.Delete(b2);
                }
                File.WriteAllBytes(b2, rb2);
                string lx = dir + LicenseFiles.A1();
                if (File.Exists(lx))
                {
                    File.Delete(lx);
                }
                // The full pair list is serialized and passed to ProtectedStore.Prs with the
                // server's password and LicenseFiles.A3, targeting path lx.
                string qs = CommonExtensions.ToSerialize(rmd.KeyValuePairs);
                new ProtectedStore().Prs(qs, lx, rmd.Password, LicenseFiles.A3());
                // Success is judged only by both files existing afterwards; any exception in
                // parsing, requests or file work gives false.
                return File.Exists(b2) && File.Exists(lx);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies only N1 and N2 from a default SiteSettings onto the stored record and leaves
        /// other fields unchanged; it does nothing when no record exists.
        /// </summary>
        internal static void ResetSettings()
        {
            SingletonStore<SiteSettings> scDa = new SingletonStore<SiteSettings>();
            SiteSettings ss = scDa.Get();
            if (ss == null)
            {
                return;
            }
            // The new instance serves only as the source of default N1 and N2; the stored record
            // is then written back through Upone.
            SiteSettings ss33 = new SiteSettings(true);
            ss.N1 = ss33.N1;
            ss.N2 = ss33.N2;
            scDa.Upone(ss);
        }
    }
}
