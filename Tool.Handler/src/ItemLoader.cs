/*
 * Reads every ItemRecord from the encrypted LiteDB file at GlobalState.A4, ordered by Id as a SQL
 * Guid.
 */
using DwrUtility;
using LiteDB;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using Tool.Common;
using Tool.Models;

namespace Tool.Handler
{
    internal class ItemLoader
    {
        /// <summary>
        /// Returns null when the file is missing or on any exception. That includes GlobalState.A8
        /// being null after DataCleanup has cleared it.
        /// </summary>
        internal static List<ItemRecord> GetKl()
        {
            if (!FileNameSanitizer.FileExists(GlobalState.A4)) return null;
            try
            {
                using (var db = new LiteDatabase(new ConnectionString { Filename = GlobalState.A4, Password = GlobalState.A8[IndexConstants.P] }))
                    return db.GetCollection<ItemRecord>(LicenseFiles.A4()).FindAll().OrderBy(p => p.Id.ToSqlGuid()).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
