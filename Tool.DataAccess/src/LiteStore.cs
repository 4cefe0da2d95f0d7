using LiteDB;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tool.Models;

namespace Tool.DataAccess
{
    /// <summary>
    /// Opens the LiteDB file for one call and closes it again, one call per file at a time, so
    /// parallel tasks never hold the same file twice and a run can delete its files between calls.
    /// Collections are named after the stored type; null or empty lists are ignored.
    /// </summary>
    internal abstract class LiteStore
    {
        private static readonly ConcurrentDictionary<string, object> Locks = new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The file, worked out per call (the run's temp folder is set after the stores are made).</summary>
        protected abstract string File { get; }

        protected static string Name<T>() => typeof(T).Name;

        protected TR Run<TR>(Func<LiteDatabase, TR> f, string password = null)
        {
            string file = File;
            lock (Locks.GetOrAdd(Path.GetFullPath(file), _ => new object()))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                using (var db = new LiteDatabase(new ConnectionString { Filename = file, Password = password }))
                {
                    return f(db);
                }
            }
        }

        protected List<T> All<T>() => Run(db => db.GetCollection<T>(Name<T>()).FindAll().ToList());

        protected void Bulk<T>(List<T> list)
        {
            if (list == null || list.Count == 0) return;
            Run(db => db.GetCollection<T>(Name<T>()).InsertBulk(list));
        }

        protected void Change<T>(List<T> list, bool upsert)
        {
            if (list == null || list.Count == 0) return;
            Run(db => upsert ? db.GetCollection<T>(Name<T>()).Upsert(list) : db.GetCollection<T>(Name<T>()).Update(list));
        }
    }

    /// <summary>
    /// The crawl's download table (crawl items and link relations), D5 + temp folder + Fn.
    /// </summary>
    internal class DataAccessor : LiteStore
    {
        internal const string Fn = "/crawl.db";

        protected override string File => GlobalState.D5 + AppConfig.TempSaveDir + Fn;

        internal List<T> GetList<T>() => All<T>();

        internal void Insert<T>(T m) => Run(db => db.GetCollection<T>(Name<T>()).Insert(m));

        internal void InsertBulk<T>(List<T> list) => Bulk(list);

        internal void Update<T>(List<T> list) => Change(list, false);
    }

    /// <summary>
    /// The run's resources and the links found on its pages, D5 + temp folder + Fn.
    /// </summary>
    internal class UrlDataAccess : LiteStore
    {
        internal const string Fn = "/url.db";

        protected override string File => GlobalState.D5 + AppConfig.TempSaveDir + Fn;

        internal List<T> GetList<T>() => All<T>();

        internal void InsertBulk<T>(List<T> list) => Bulk(list);

        internal void Updates<T>(List<T> list) => Change(list, false);

        internal void Upserts<T>(List<T> list) => Change(list, true);
    }

    /// <summary>
    /// Fetched temp files and failed requests; kept across runs so temp files are reused.
    /// </summary>
    internal class MapperDataAccess : LiteStore
    {
        protected override string File => GlobalState.D5 + AppConfig.TempSaveDir + "/map.db";

        internal List<T> GetList<T>() => All<T>();

        internal List<TempFileInfo> GetListByTypeEnum(TempFileType t)
        {
            int v = (int)t;
            return Run(db => db.GetCollection<TempFileInfo>(Name<TempFileInfo>()).Find(p => p.TypeEnum == v).ToList());
        }

        internal void InsertBulk<T>(List<T> list) => Bulk(list);

        internal void Delete<T>(List<int> ids)
        {
            if (ids == null || ids.Count == 0) return;
            Run(db => db.GetCollection<T>(Name<T>()).DeleteMany(Query.In("_id", ids.Select(p => new BsonValue(p)))));
        }
    }
}
