using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LiteDB;
using Tool.Common;
using Tool.DataAccess;
using Tool.Handler;
using Tool.Models;
using Xunit;

namespace Tool.Tests
{
    [Collection("state")]
    public class HandlerTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "handler" + Guid.NewGuid().ToString("N")) + "/";
        private readonly string _d5 = GlobalState.D5;

        public HandlerTests()
        {
            Directory.CreateDirectory(_dir);
            GlobalState.D5 = _dir;
            AppConfig.TempSaveDir = "temp";
        }

        public void Dispose()
        {
            GlobalState.D5 = _d5;
            GlobalState.A4 = null;
            GlobalState.A8 = null;
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void CrawlStoresRoundTrip()
        {
            var da = new DataAccessor();
            var first = new CrawlItem { ObjectUrl = "http://a.com/", Depth = 1 };
            da.Insert(first);
            da.InsertBulk(new List<CrawlItem> { new CrawlItem { ObjectUrl = "http://a.com/b" }, new CrawlItem { ObjectUrl = "http://a.com/c" } });
            da.InsertBulk<CrawlItem>(null);
            first.IsDown = true;
            da.Update(new List<CrawlItem> { first });
            var items = da.GetList<CrawlItem>();
            Assert.Equal(3, items.Count);
            Assert.True(items.Single(p => p.Id == first.Id).IsDown);
            Assert.True(File.Exists(_dir + "temp" + DataAccessor.Fn));

            var url = new UrlDataAccess();
            var page = new PageResource { ObjectUrl = "http://a.com/", FileCustomType = 1 };
            url.Upserts(new List<PageResource> { page });
            page.FileName = "index";
            url.Upserts(new List<PageResource> { page, new PageResource { ObjectUrl = "http://a.com/b" } });
            Assert.Equal(new[] { "index", null }, url.GetList<PageResource>().OrderBy(p => p.Id).Select(p => p.FileName));

            var map = new MapperDataAccess();
            map.InsertBulk(new List<TempFileInfo> { new TempFileInfo { Url = "u1", TypeEnum = (int)TempFileType.Link }, new TempFileInfo { Url = "u2", TypeEnum = (int)TempFileType.Script } });
            Assert.Equal("u1", map.GetListByTypeEnum(TempFileType.Link).Single().Url);
            map.InsertBulk(new List<HttpErrorInfo> { new HttpErrorInfo { Url = "e1", HttpStatusCode = 404 }, new HttpErrorInfo { Url = "e2", HttpStatusCode = 500 } });
            var errs = map.GetList<HttpErrorInfo>();
            map.Delete<HttpErrorInfo>(errs.Where(p => p.Url == "e1").Select(p => p.Id).ToList());
            Assert.Equal("e2", map.GetList<HttpErrorInfo>().Single().Url);

            var st = new SingletonStore<SiteSettings>();
            AuthValidator.ResetSettings();
            Assert.Null(st.Get());
            st.Upone(new SiteSettings { N1 = 5, N4 = "x" });
            AuthValidator.ResetSettings();
            Assert.Equal(0, st.Get().N1);
            Assert.Equal("x", st.Get().N4);
        }

        [Fact]
        public void OfflineKeyFailsWhenBlankOrWrong()
        {
            var rs = new RegistrationService();
            Assert.False(rs.AddReg(""));
            Assert.False(rs.AddReg("not a key"));
            Assert.False(rs.AddReg(Convert.ToBase64String(Guid.NewGuid().ToByteArray())));
            Assert.Null(rs.GetRegCode());
        }

        [Fact]
        public void LicenceRecordsRestOnTheHiddenCollectionName()
        {
            GlobalState.A4 = _dir + "k.db";
            GlobalState.A8 = Enumerable.Range(0, 11).Select(i => "p" + i).ToArray();
            Assert.Null(ItemLoader.GetKl());
            using (var db = new LiteDatabase(new ConnectionString { Filename = GlobalState.A4, Password = GlobalState.A8[IndexConstants.P] }))
            {
                db.GetCollection<ItemRecord>("k").Insert(new ItemRecord { Id = Guid.NewGuid(), A = "a", B = "b" });
            }

            // The file opens with the code's password (another one gives null), but the collection's
            // name is hidden text whose stand-in names no stored collection: nothing is read or scrambled.
            Assert.Empty(ItemLoader.GetKl());
            GlobalState.A8[IndexConstants.P] = "other";
            Assert.Null(ItemLoader.GetKl());
            GlobalState.A8[IndexConstants.P] = "p10";
            DataCleanup.CleanupStoredData(true, true);
            Assert.NotNull(GlobalState.A8);
            DataCleanup.CleanupStoredData(true, false);
            Assert.Null(GlobalState.A8);
            using (var db = new LiteDatabase(new ConnectionString { Filename = GlobalState.A4, Password = "p10" }))
            {
                Assert.Equal("b", db.GetCollection<ItemRecord>("k").FindAll().Single().B);
            }
        }
    }
}
