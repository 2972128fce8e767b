using System.IO;
using Xunit;
using ZenteNor.Classes;

namespace ZenteNor.Tests
{
    /// <summary>
    /// Settings, downloads and connection checks against the web-site stand-in.
    /// </summary>
    [Collection("Program")]
    public class WebSiteTests
    {
        private readonly ProgramFixture _fixture;

        public WebSiteTests(ProgramFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void SettingsServedByTheSiteOverrideAppConfig()
        {
            // Returns true once the site's settings are read; the two assertions below then show
            // that the site's values win.
            Assert.True(ConfigurationHelper.ReadConfigValueFromWebSource());
            Assert.Equal("120", ConfigurationHelper.GetConfigValue("PingTestsRecommendedRunningTime"));
            Assert.Equal("127.0.0.1;localhost", ConfigurationHelper.GetConfigValue("PingTestsURLsToTest"));
        }

        [Fact]
        public void DownloaderFetchesAWholeFileAndReportsAMissingOne()
        {
            var target = Path.Combine(_fixture.Folder, "CitrixCST.reg");
            // Ui.Call runs the download on the windows' thread and waits for its result.
            Assert.True(Ui.Call(() => ConnectionDiagnostics.TryToDownloadFile("CitrixCST.reg", "http://127.0.0.1:8765/downloads/CitrixCST.reg", target)));
            Assert.Equal(File.ReadAllBytes(Path.Combine("site", "downloads", "CitrixCST.reg")), File.ReadAllBytes(target));

            // A file the site does not have gives false.
            Assert.False(Ui.Call(() => ConnectionDiagnostics.TryToDownloadFile("missing.reg", "http://127.0.0.1:8765/downloads/missing.reg", target + ".missing")));
        }

        [Fact]
        public void ConnectionChecksFindTheSiteAndItsPort()
        {
            Assert.True(ConnectionDiagnostics.UrlResolvable("http://localhost/ping.html"));
            Assert.True(ConnectionDiagnostics.IsSpecificPortOpen("127.0.0.1", 8765));
            // Nothing listens on 8766, so the port counts as closed.
            Assert.False(ConnectionDiagnostics.IsSpecificPortOpen("127.0.0.1", 8766));
        }
    }
}
