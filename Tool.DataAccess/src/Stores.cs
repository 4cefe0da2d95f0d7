using LiteDB;
using System.Collections.Generic;
using System.Linq;
using Tool.Models;

namespace Tool.DataAccess
{
    /// <summary>
    /// Records of one task (the search harvester), D5 + temp folder + "/store.db".
    /// </summary>
    internal class EntityStore<T> : LiteStore
    {
        protected override string File => GlobalState.D5 + AppConfig.TempSaveDir + "/store.db";

        internal void Add(T m) => Run(db => db.GetCollection<T>(Name<T>()).Insert(m));

        internal void Add(List<T> list) => Bulk(list);

        internal List<T> GetList() => All<T>();

        internal void Update(T m) => Run(db => db.GetCollection<T>(Name<T>()).Update(m));
    }

    /// <summary>
    /// Cached translations of one provider and target language, D5 + "translate/" + name + ".db".
    /// </summary>
    internal class TranslationDataAccess<T> : LiteStore
    {
        private readonly string _name;

        internal TranslationDataAccess(string name)
        {
            _name = name;
        }

        protected override string File => GlobalState.D5 + "translate/" + _name + ".db";

        internal List<T> GetList() => All<T>();

        internal void Add(List<T> list) => Bulk(list);
    }

    /// <summary>
    /// One record of a type (the settings) in the application file D5 + "app.db"; Upone replaces it.
    /// </summary>
    internal class SingletonStore<T> : LiteStore
    {
        protected override string File => GlobalState.D5 + "app.db";

        internal T Get() => Run(db => db.GetCollection<T>(Name<T>()).FindAll().FirstOrDefault());

        internal void Upone(T m) => Run(db =>
        {
            var c = db.GetCollection<T>(Name<T>());
            c.DeleteAll();
            return c.Insert(m);
        });
    }

    internal class RegCodeRecord
    {
        public int Id { get; set; }
        public string K { get; set; }
        public string S { get; set; }
    }

    /// <summary>
    /// The offline registration codes (encrypted code K, key seed S) in D5 + "app.db".
    /// </summary>
    internal class KaMiDa : LiteStore
    {
        protected override string File => GlobalState.D5 + "app.db";

        internal void AddKaMi(string k, string s) => Run(db => db.GetCollection<RegCodeRecord>(Name<RegCodeRecord>()).Insert(new RegCodeRecord { K = k, S = s }));

        internal RegCodeRecord GetKaMi() => Run(db => db.GetCollection<RegCodeRecord>(Name<RegCodeRecord>()).FindAll().OrderByDescending(p => p.Id).FirstOrDefault());
    }

    internal class Prs
    {
        public int Id { get; set; }
        public string S { get; set; }
    }

    /// <summary>
    /// Writes one value into a password-protected file, replacing what the collection held.
    /// </summary>
    internal class ProtectedStore : LiteStore
    {
        private string _file;

        protected override string File => _file;

        internal void Prs(string s, string file, string pw, string coll)
        {
            _file = file;
            Run(db =>
            {
                var c = db.GetCollection<Prs>(coll);
                c.DeleteAll();
                return c.Insert(new Prs { S = s });
            }, pw);
        }
    }

    internal class Re
    {
        internal static bool Update<T>(LiteDatabase db, T m) => db.GetCollection<T>(typeof(T).Name).Update(m);
    }
}
