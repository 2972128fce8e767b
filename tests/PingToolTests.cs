using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZenteNor.Classes;
using ZenteNor.Properties;

namespace ZenteNor.Tests
{
    [Collection("Program")]
    public class PingToolTests
    {
        private readonly ProgramFixture _fixture;

        public PingToolTests(ProgramFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void HttpModePingsBothUrlsWithStatusRows()
        {
            var closed = Ui.Show(() => new PingTool());
            var pingTool = Ui.Form<PingTool>();
            Ui.Click(pingTool, "radHttpPing");
            Ui.Until(() => Ui.Text(pingTool, "txtRemoteHost") == "http://127.0.0.1:8765/remote.html" && Ui.On(pingTool, () => Ui.Control<Button>(pingTool, "btnStartStop").Enabled), "HTTP mode");
            Ui.Click(pingTool, "btnStartStop");

            var row = Ui.Until(() => Ui.Rows(pingTool, "lstPingResults").FirstOrDefault(r => r[1] != "-" && r[3] != "-"), "a paired row");
            Assert.Equal("200:OK", row[1]);
            Assert.Equal("200:OK", row[3]);

            Ui.Click(pingTool, "btnStartStop");
            Ui.ExitPingForm(pingTool);
            Assert.True(closed.WaitOne(10000));
        }

        [Fact]
        public void ChangedTargetsThatDoNotResolveKeepStartDisabled()
        {
            var closed = Ui.Show(() => new PingTool());
            var pingTool = Ui.Form<PingTool>();
            var start = Ui.Control<Button>(pingTool, "btnStartStop");
            Ui.Click(pingTool, "btnChangeTargets");
            Ui.Until(() => Ui.Text(pingTool, "btnChangeTargets") == Resources.PingTestsFormResolveTargetHostnames, "editable targets");
            Ui.SetText(pingTool, "txtRemoteHost", "no-such-host.invalid");
            Ui.Click(pingTool, "btnChangeTargets");
            Assert.Equal(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), Ui.Answer("OK"));
            Assert.False(Ui.On(start, () => start.Enabled));

            Ui.SetText(pingTool, "txtRemoteHost", "localhost");
            Ui.Click(pingTool, "btnChangeTargets");
            Ui.Until(() => Ui.On(start, () => start.Enabled), "Start after the targets resolve");
            Ui.Click(pingTool, "btnExit");
            Ui.Answer("No");
            Assert.True(closed.WaitOne(10000));
        }

        [Fact]
        public void SpeedTestsAndTraceAreShownAndWrittenToThePingLogOnExit()
        {
            var closed = Ui.Show(() => new PingTool());
            var pingTool = Ui.Form<PingTool>();
            Ui.Click(pingTool, "btnStartStop");

            var download = Ui.Until(() => Ui.Text(pingTool, "lblDownloadSpeed").StartsWith("Download completed") ? Ui.Text(pingTool, "lblDownloadSpeed") : null, "the download speed");
            var upload = Ui.Until(() => Ui.Text(pingTool, "lblUploadSpeed").StartsWith("Upload completed") ? Ui.Text(pingTool, "lblUploadSpeed") : null, "the upload speed");
            Ui.Click(pingTool, "btnStartStop");
            Ui.ExitPingForm(pingTool);
            Assert.True(closed.WaitOne(10000));

            var pingLog = File.ReadAllText(GeneralFunctions.FilenamePingTest);
            Assert.Contains(string.Format(Resources.DownloadingCompleted, Speed(pingLog, "Downloadspeed = ")), download);
            Assert.Contains(string.Format(Resources.UploadSpeedTestCompleted, Speed(pingLog, "Uploadspeed = ")), upload);
            Assert.Contains("Tracert results:\r\nTrying to trace to 127.0.0.1\r\n1\t", pingLog);
        }

        [Fact]
        public void UploadTestWithAWrongPasswordShowsTheUploadError()
        {
            _fixture.Site.Password = "another";
            try
            {
                var closed = Ui.Show(() => new PingTool());
                var pingTool = Ui.Form<PingTool>();
                Ui.Click(pingTool, "btnStartStop");
                Ui.Until(() => Ui.Text(pingTool, "lblUploadSpeed") == Resources.PingTestsFormErrorUploadTest, "the upload error");
                Ui.Click(pingTool, "btnStartStop");
                Ui.ExitPingForm(pingTool);
                Assert.True(closed.WaitOne(10000));
            }
            finally
            {
                _fixture.Site.Password = ProgramFixture.Password;
            }
        }

        private static string Speed(string pingLog, string prefix)
        {
            var line = pingLog.Split('\n').Last(l => l.StartsWith(prefix));
            return line.Substring(prefix.Length, line.IndexOf("kB/s") - prefix.Length);
        }
    }
}
