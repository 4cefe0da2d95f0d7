using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Main;
using Tool.DataAccess;
using Tool.Handler;
using Tool.Models;
using Xunit;

namespace Tool.Tests
{
    [Collection("state")]
    public class MainFormTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "form" + Guid.NewGuid().ToString("N")) + "/";
        private readonly string _d5 = GlobalState.D5;
        private readonly SiteSettings _c = AppConfig.C;
        private readonly SynchronizationContext _sc = SynchronizationContext.Current;

        static MainFormTests() => XDisplay.Ensure();

        public MainFormTests()
        {
            Directory.CreateDirectory(_dir);
            GlobalState.D5 = _dir;
            GlobalState.A19 = false;
            // Worker progress comes back through the forms' queue, which the tests pump.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(_sc);
            GlobalState.D5 = _d5;
            AppConfig.C = _c;
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void SettingsSurviveASaveAndALoadThroughTheStore()
        {
            new SingletonStore<SiteSettings>().Upone(new SiteSettings { A12 = "a: 1", N1 = 3 });
            using (var f = new SettingsForm())
            {
                var s = (SiteSettings)f.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                Assert.Equal("a: 1", s.A12);
                s.A12 = "b: 2";
                f.Show();
                f.Controls.OfType<Button>().Single().PerformClick();
            }
            var back = new SingletonStore<SiteSettings>().Get();
            Assert.Equal(new object[] { "b: 2", 3 }, new object[] { back.A12, back.N1 });
            Assert.Equal("b: 2", AppConfig.C.A12);
        }

        [Fact]
        public void ABlankOrWrongKeyFailsAndLeavesTheProgramUnregistered()
        {
            using (var f = new RegisterForm())
            {
                var m = f.M;
                f.Show();
                // A blank key starts nothing.
                m.BtnRegister.PerformClick();
                Application.DoEvents();
                Assert.False(m.Submitted);
                m.KeyBox.Text = "AAAA-BBBB-CCCC-" + Guid.NewGuid();
                m.BtnRegister.PerformClick();
                for (var sw = Stopwatch.StartNew(); !(m.Submitted && m.BtnRegister.Enabled) && sw.Elapsed.TotalSeconds < 30; Thread.Sleep(10))
                    Application.DoEvents();
                Assert.True(m.Submitted && m.BtnRegister.Enabled);
                Assert.Equal(new[] { "", "" }, new[] { m.KeyBox.Text, m.Status.Text });
            }
            Assert.False(GlobalState.A19);
            Assert.Null(new RegistrationService().GetRegCode());
        }
    }
}
