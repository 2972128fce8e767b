using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZenteNor.Classes;
using ZenteNor.FormsCitrix;
using ZenteNor.Properties;

namespace ZenteNor.Tests
{
    /// <summary>
    /// This is the same collection as CitrixTests, so the two classes share ProgramFixture and the
    /// log files and never run at the same time.
    /// </summary>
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
            // In HTTP mode the remote target is expected to default to the site's remote.html,
            // with Start enabled.
            Ui.Until(() => Ui.Text(pingTool, "txtRemoteHost") == "http://127.0.0.1:8765/remote.html" && Ui.On(pingTool, () => Ui.Control<Button>(pingTool, "btnStartStop").Enabled), "HTTP mode");
            Ui.Click(pingTool, "btnChangeTargets");
            Ui.Until(() => Ui.Text(pingTool, "btnChangeTargets") == Resources.PingTestsFormResolveTargetHostnames, "editable targets");
            // A bare address is not accepted as an HTTP target: resolving it must give the
            // cannot-resolve message, which names the ping-test log.
            Ui.SetText(pingTool, "txtRemoteHost", "127.0.0.1");
            Ui.Click(pingTool, "btnChangeTargets");
            Assert.Equal(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), Ui.Answer("OK"));
            Ui.SetText(pingTool, "txtRemoteHost", "http://127.0.0.1:8765/remote.html");
            Ui.Click(pingTool, "btnChangeTargets");
            Ui.Click(pingTool, "btnStartStop");

            // A row where columns 1 and 3 are both not "-" means that both targets answered in the
            // same row. Each is expected to show "status:description".
            var row = Ui.Until(() => Ui.Rows(pingTool, "lstPingResults").FirstOrDefault(r => r[1] != "-" && r[3] != "-"), "a paired row");
            Assert.Equal("200:OK", row[1]);
            Assert.Equal("200:OK", row[3]);

            Ui.Click(pingTool, "btnStartStop");
            Ui.ExitPingForm(pingTool);
            Assert.True(closed.WaitOne(10000));
        }

        [Fact]
        public void TargetsThatDoNotResolveKeepStartDisabledUntilTheyAreChanged()
        {
            // Names under .invalid never resolve, so the form must report them as soon as it opens
            // and keep Start disabled.
            _fixture.ServeSettings(ProgramFixture.Setting("PingTestsURLsToTest", "no-such-host.invalid;localhost"));
            try
            {
                var closed = Ui.Show(() => new PingTool());
                Assert.Equal(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), Ui.Answer("OK"));
                var pingTool = Ui.Form<PingTool>();
                var start = Ui.Control<Button>(pingTool, "btnStartStop");
                Assert.False(Ui.On(start, () => start.Enabled));
                Ui.Click(pingTool, "btnChangeTargets");
                Ui.Until(() => Ui.Text(pingTool, "btnChangeTargets") == Resources.PingTestsFormResolveTargetHostnames, "editable targets");
                // Resolving the same unchanged targets again must fail again and leave Start
                // disabled.
                Ui.Click(pingTool, "btnChangeTargets");
                Assert.Equal(string.Format(Resources.PingTestsFormCannotResolveDNS, GeneralFunctions.FilenamePingTest), Ui.Answer("OK"));
                Assert.False(Ui.On(start, () => start.Enabled));

                // Only the failing remote target is replaced. Once it resolves, Start must work.
                Ui.SetText(pingTool, "txtRemoteHost", "localhost");
                Ui.Click(pingTool, "btnChangeTargets");
                Ui.Click(pingTool, "btnStartStop");
                Ui.Until(() => Ui.Rows(pingTool, "lstPingResults").FirstOrDefault(r => r[1] != "-" && r[3] != "-"), "a paired row");
                Ui.Click(pingTool, "btnStartStop");
                Ui.ExitPingForm(pingTool);
                Assert.True(closed.WaitOne(10000));
            }
            finally
            {
                // Goes back to ServeSettings with no settings in finally, so a failed assert does
                // not leave the unresolvable list for later tests.
                _fixture.ServeSettings();
            }
        }

        [Fact]
        public void SpeedTestsAndTraceAreShownAndWrittenToThePingLogOnExit()
        {
            var closed = Ui.Show(() => new PingTool());
            var pingTool = Ui.Form<PingTool>();
            Ui.Click(pingTool, "btnStartStop");

            Ui.Until(() => Ui.Text(pingTool, "lblUploadSpeed").StartsWith("Upload completed"), "the upload speed");
            Ui.Click(pingTool, "btnStartStop");

            // A second start measures each speed once more, and once only.
            Thread.Sleep(3000);
            // The pause lets the first run finish logging. logged marks where the second run's
            // lines begin, so Substring(logged) sees only those lines.
            var logged = File.ReadAllText(GeneralFunctions.Filename).Length;
            Ui.Click(pingTool, "btnStartStop");
            Ui.Until(() => File.ReadAllText(GeneralFunctions.Filename).Substring(logged).Contains("Upload completed"), "the second upload");
            // An extra second gives a duplicate measurement time to appear before the counts below
            // are checked.
            Thread.Sleep(1000);
            var secondRun = File.ReadAllText(GeneralFunctions.Filename).Substring(logged);
            Assert.Single(Regex.Matches(secondRun, "Download completed"));
            Assert.Single(Regex.Matches(secondRun, "Upload completed"));
            var download = Ui.Text(pingTool, "lblDownloadSpeed");
            var upload = Ui.Text(pingTool, "lblUploadSpeed");
            Ui.Click(pingTool, "btnStartStop");
            Ui.ExitPingForm(pingTool);
            Assert.True(closed.WaitOne(10000));

            var pingLog = File.ReadAllText(GeneralFunctions.FilenamePingTest);
            // The labels must show the same speeds as the last lines in the ping log, formatted
            // with the same resources.
            Assert.Contains(string.Format(Resources.DownloadingCompleted, Speed(pingLog, "Downloadspeed = ")), download);
            Assert.Contains(string.Format(Resources.UploadSpeedTestCompleted, Speed(pingLog, "Uploadspeed = ")), upload);
            Assert.Contains("Tracert results:\r\nTrying to trace to 127.0.0.1\r\n1\t", pingLog);
        }

        [Fact]
        public void UploadTestWithAWrongPasswordShowsTheUploadError()
        {
            // With a different password, the site's AnswerSoap returns 401 to the upload call, so
            // the label must show the upload error.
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
                // The password is put back in finally, so later uploads succeed even if this test
                // fails.
                _fixture.Site.Password = ProgramFixture.Password;
            }
        }

        [Fact]
        public void ADownloadOfUnknownLengthIsMeasuredInBothPingForms()
        {
            using (var server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:8766/");
                server.Start();
                // Sends the file in chunks, with no content length and over four seconds.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            var response = server.GetContext().Response;
                            // Chunked sending leaves out Content-Length. 8 chunks of 128 KiB give
                            // 1 MiB over 8 × 500 ms, which leaves time to see a "Downloading at"
                            // label before "Download completed".
                            response.SendChunked = true;
                            for (var chunk = 0; chunk < 8; chunk++)
                            {
                                response.OutputStream.Write(new byte[128 * 1024], 0, 128 * 1024);
                                Thread.Sleep(500);
                            }
                            response.Close();
                        }
                    }
                    catch (HttpListenerException)
                    {
                    }
                }) { IsBackground = true }.Start();
                // Only the download file is moved to port 8766, so the upload still goes to the
                // site.
                _fixture.ServeSettings(ProgramFixture.Setting("PingTestsDownloadSpeedFileLocation", "http://127.0.0.1:8766/10MB.dat"));
                try
                {
                    var closed = Ui.Show(() => new PingTool());
                    var pingTool = Ui.Form<PingTool>();
                    Ui.Click(pingTool, "btnStartStop");
                    Ui.Until(() => Ui.Text(pingTool, "lblDownloadSpeed").StartsWith("Downloading at"), "the download speed so far");
                    Ui.Until(() => Ui.Text(pingTool, "lblDownloadSpeed").StartsWith("Download completed"), "the download speed");
                    Ui.Click(pingTool, "btnStartStop");
                    Ui.ExitPingForm(pingTool);
                    Assert.True(closed.WaitOne(10000));

                    // Set before PingTests opens. After its stop, this test expects to give one
                    // "Yes" before the form exits.
                    Program.ChecksForCitrix = true;
                    closed = Ui.Show(() => new PingTests());
                    var pingTests = Ui.Form<PingTests>();
                    Ui.Click(pingTests, "btnStartStop");
                    Ui.Until(() => Ui.Text(pingTests, "lblDownloadSpeed").StartsWith("Downloading at"), "the download speed so far");
                    Ui.Until(() => Ui.Text(pingTests, "lblDownloadSpeed").StartsWith("Download completed"), "the download speed");
                    Ui.Click(pingTests, "btnStartStop");
                    Ui.Answer("Yes");
                    Ui.ExitPingForm(pingTests);
                    Assert.True(closed.WaitOne(10000));
                }
                finally
                {
                    _fixture.ServeSettings();
                }
            }
        }

        private static string Speed(string pingLog, string prefix)
        {
            // Last picks the latest run's line, and throws when there is none. The '\r' that Split
            // leaves does not matter, because the cut ends at "kB/s". For "Downloadspeed =
            // 512kB/s", the prefix is 16 characters and "kB/s" starts at 19, which gives "512".
            var line = pingLog.Split('\n').Last(l => l.StartsWith(prefix));
            return line.Substring(prefix.Length, line.IndexOf("kB/s") - prefix.Length);
        }
    }
}
