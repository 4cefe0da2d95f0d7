using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using DwrUtility.Web;
using RestSharp;
using Tool.Common;
using Xunit;

namespace Tool.Tests
{
    [Collection("state")]
    public class LicenceAndServerTests
    {
        [Fact]
        public void ThrottleScalesByTheShareOfTrialDaysLeft()
        {
            var s = new DateTime(2023, 1, 1);
            RuntimeOptions.A3 = "x";
            RuntimeOptions.A2 = 2;
            try
            {
                Assert.Equal(3, TrialThrottle.ComputeThrottle(s, s.AddDays(30), s.AddDays(10), 4));
                Assert.Equal(1, TrialThrottle.ComputeThrottle(s, s.AddDays(30), s.AddDays(29), 4));
                Assert.Equal(1, TrialThrottle.ComputeThrottle(s, s.AddDays(30), s.AddDays(31), 4));
                Assert.Equal(1, TrialThrottle.ComputeThrottle(s, s.AddDays(-1), s, 4));
                RuntimeOptions.A2 = 0;
                Assert.Equal(1, TrialThrottle.ComputeThrottle(s, s.AddDays(30), s.AddDays(10), 4));
            }
            finally
            {
                RuntimeOptions.A3 = null;
                RuntimeOptions.A2 = 0;
            }
        }

        [Fact]
        public void TokenRoundTripsAndFailsOnAnotherKey()
        {
            var token = JwtTokenCodec.GetToken(new Rif { McId = "m1", End = 42 }, "key1");
            var back = JwtTokenCodec.GetModel<Rif>(token, "key1");
            Assert.Equal("m1", back.McId);
            Assert.Equal(42, back.End);
            Assert.Null(JwtTokenCodec.GetModel<Rif>(token, "key2"));
            Assert.Null(JwtTokenCodec.GetModel<Rif>(" ", "key1"));
            Assert.Null(JwtTokenCodec.GetToken(null, "key1"));
            Assert.ThrowsAny<Exception>(() => JwtTokenCodec.GetModel<Rif>("not.a.token", "key1"));
            // Bound to the machine id, which under Mono is made of the readable parts and the error texts.
            Assert.Equal("m2", TokenService.GetModel<Rif>(TokenService.GetToken(new Rif { McId = "m2" })).McId);
        }

        [Fact]
        public void ParsesTranslationResponses()
        {
            var ok = "{\"from\":\"en\",\"to\":\"zh\",\"trans_result\":[{\"src\":\"apple\",\"dst\":\"pingguo\"}]}".ToDeserialize<BaiduResponse>();
            Assert.Equal(52000, ok.error_code);
            Assert.Equal("pingguo", ok.trans_result[0].dst);
            var bad = "{\"error_code\":\"54001\",\"error_msg\":\"Invalid Sign\"}".ToDeserialize<BaiduResponse>();
            Assert.Equal(54001, bad.error_code);

            var json = new RestSharp.Serialization.Json.JsonSerializer();
            var g = json.Deserialize<GoogleResponse>(new RestResponse { Content = "{\"data\":{\"translations\":[{\"translatedText\":\"Hallo\"}]}}" });
            Assert.Equal("Hallo", g.data.translations[0].translatedText);
            var e = json.Deserialize<GoogleResponse>(new RestResponse { Content = "{\"error\":{\"code\":400,\"message\":\"API key not valid\"}}" });
            Assert.Equal(400, e.error.code);
        }

        [Fact]
        public void TranslatorsSendTheirRequestAndKeepTheTextOnFailure()
        {
            var baidu = new BaiduTranslator("app", "secret", new LanguagePair { From = "en", To = "zh" });
            Assert.False(baidu.TryTranslate("hello", out var r, out var msg));
            Assert.Equal("hello", r);
            Assert.NotNull(msg);

            var google = new GoogleTranslator("key", "英语");
            Assert.Equal("en", google.GetTargetCode());
            Assert.False(google.TryTranslate("hello", out r, out msg));
            Assert.NotNull(msg);
            Assert.ThrowsAny<Exception>(() => new GoogleTranslator("key", "no such language"));
        }

        [Fact]
        public async Task PreviewServerServesTheFolderOnALocalPort()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "index.html"), "<h1>hi</h1>");
            Assert.True(PortHelper.TryGetFreePort(out int port, null));
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Start();
            try
            {
                var serve = Task.Run(async () =>
                {
                    for (int i = 0; i < 2; i++) PreviewHost.Serve(await listener.GetContextAsync(), dir);
                });
                using (var wc = new WebClient())
                {
                    Assert.Equal("<h1>hi</h1>", await wc.DownloadStringTaskAsync($"http://localhost:{port}/index.html"));
                    var ex = await Assert.ThrowsAsync<WebException>(() => wc.DownloadStringTaskAsync($"http://localhost:{port}/none.html"));
                    Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)ex.Response).StatusCode);
                }
                await serve;
            }
            finally
            {
                listener.Close();
                Directory.Delete(dir, true);
            }
        }

        private class PreviewHost : WebHandlerBase
        {
            internal static void Serve(HttpListenerContext c, string dir) => HandleRequest(c, dir, MimeTypeHelper.GetMimeType(), null, GetStaticFileExtensions());
        }
    }
}
