/*
 * Rewrites the B value of every ItemRecord in an encrypted LiteDB file, and then drops three
 * key-related GlobalState values. It does this only when its first flag is true and its second is
 * false.
 */
using LiteDB;
using System;
using System.Linq;
using Tool.Common;
using Tool.Models;
using DwrUtility;

namespace Tool.Handler
{
    internal class DataCleanup
    {
        internal static void CleanupStoredData(bool a, bool b)
        {
            // If a is false or b is true, nothing changes, not even GlobalState.
            if (!a) return;
            if (b) return;

            try
            {
                using (var db = new LiteDatabase(new ConnectionString { Filename = GlobalState.A4, Password = GlobalState.A8[IndexConstants.P] }))
                {
                    var lc = db.GetCollection<ItemRecord>(LicenseFiles.A4());
                    var list = lc.FindAll().OrderBy(p => p.Id.ToSqlGuid()).ToList();
                    // list is ordered by Id as a SQL Guid, while newList uses the Id's default
                    // ordering. Record i of list therefore receives the reversed B of record i of
                    // newList, which can be a different record. Example: "abc" becomes "cba".
                    var newList = list.OrderBy(p => p.Id).ToList();
                    for (int i = 0; i < list.Count; i++)
                    {
                        var result = string.Join("", newList[i].B.Reverse());
                        list[i].B = result;
                        lc.Update(list[i]);
                    }
                }
            }
            catch (Exception) { }
            // These values are cleared even when the database step threw, because its catch is
            // empty. GlobalState.A8 is read above before it is cleared here.
            GlobalState.A6 = null;
            GlobalState.A8 = null;
            GlobalState.A9 = null;
        }
    }
}
