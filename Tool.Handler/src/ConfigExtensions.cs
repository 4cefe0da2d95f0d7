/*
 * Applies a ConfigRecord to process-wide state and to two password-protected LiteDB files.
 * ApplySettings copies F, G and H into GlobalState and runs the fallback delay. It then stamps E,
 * G and H onto the newest TimestampRecord, writes A into one slot of a serialized string array,
 * and passes m.B and e.B to DataCleanup. Failures in the two database steps are logged or
 * swallowed, so the method still returns e.D whatever happened in them.
 */
using JWT;
using JWT.Algorithms;
using JWT.Serializers;
using LiteDB;
using System;
using System.IO;
using System.Linq;
using Tool.Common;
using Tool.DataAccess;
using Tool.Models;
using static Tool.Common.CmsSettingKeys;

namespace Tool.Handler
{
    internal static class ConfigExtensions
    {
        /// <summary>
        /// The GlobalState assignments come first, so any later step that reads G18 to G20 sees the
        /// new values. The return value is e.D whether or not the database steps succeeded.
        /// </summary>
        internal static bool ApplySettings(this ConfigRecord e, TaskContext m)
        {
            GlobalState.G18 = e.F;
            GlobalState.G19 = e.G;
            GlobalState.G20 = e.H;

            DelayCalculator.ApplyFallbackDelay();
            e.Dc();
            Wr(e.A);
            DataCleanup.CleanupStoredData(m.B, e.B);
            return e.D;
        }

        private static void Dc(this ConfigRecord e)
        {
            // The database path comes from the Gv format and GlobalState.D5. A missing file is
            // logged and the method returns with nothing changed.
            string dp = string.Format(Gv, GlobalState.D5);
            if (!File.Exists(dp))
            {
                Logger.Log(string.Format(Tw.Jf, IndexConstants.P));
                return;
            }
            try
            {
                using (var db = new LiteDatabase(new ConnectionString { Filename = dp, Password = Hrs.B }))
                {
                    var dm = db.GetCollection<TimestampRecord>(Ew);
                    // Only the record with the largest A is updated. An empty collection returns
                    // quietly.
                    var first = dm.FindAll().OrderByDescending(p => p.A).FirstOrDefault();
                    if (first == null)
                    {
                        return;
                    }
                    first.A = e.E;
                    first.C = e.G;
                    first.D = e.H;
                    dm.Update(first);
                }

            }
            catch (Exception ex)
            {
                // Any failure while opening, reading or updating the database is logged here,
                // together with the exception.
                Logger.Log(string.Format(Tw.Jf, IndexConstants.E), ex);
            }
        }

        private static void Wr(long t)
        {
            // A missing file, a missing record or a blank S all return silently, and any later
            // exception is swallowed.
            if (!FileNameSanitizer.FileExists(GlobalState.A3)) return;
            try
            {
                using (var db = new LiteDatabase(new ConnectionString { Filename = GlobalState.A3, Password = GlobalState.A6 }))
                {
                    var m = db.GetCollection<Prs>(LicenseFiles.A3()).FindAll().FirstOrDefault();
                    if (m == null || string.IsNullOrWhiteSpace(m.S)) return;
                    var a = CommonExtensions.ToDeserialize<string[]>(m.S);
                    // Only slot IndexConstants.O of the deserialized array is replaced. The array
                    // is re-serialized and written back through Re.Update.
                    a[IndexConstants.O] = t.ToString();
                    m.S = CommonExtensions.ToSerialize<string[]>(a);
                    Re.Update<Prs>(db, m);
                }
            }
            catch (Exception) { }
        }
    }
}
