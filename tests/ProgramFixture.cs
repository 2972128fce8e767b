using System;
using System.IO;
using System.Xml.Linq;
using StandIn;
using Xunit;
using ZenteNor.Classes;

namespace ZenteNor.Tests
{
    /// <summary>
    /// The web-site and upload-service stand-in on the port that App.config names, with the
    /// account stored there, and the log files in a folder of their own.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public const string User = "diag";
        public const string Password = "upload-pass";

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "diagtool-tests-" + Guid.NewGuid().ToString("N"));
        public readonly WebSite Site;

        private static readonly string SettingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site", "DiagToolSettings.xml");
        private readonly string _siteSettings = File.ReadAllText(SettingsFile);

        public ProgramFixture()
        {
            Directory.CreateDirectory(Folder);
            GeneralFunctions.Filename = Path.Combine(Folder, "test.log");
            GeneralFunctions.FilenamePingTest = Path.Combine(Folder, "pingtest.log");
            Site = new WebSite(8765, User, Password, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site"), Path.Combine(Folder, "incidents"));
            Site.Start();
        }

        public string IncidentFolder
        {
            get { return Path.Combine(Folder, "incidents"); }
        }

        /// <summary>
        /// Serves these settings beside the site's own and reads them as a start of the program
        /// does; with none, the site's own settings alone.
        /// </summary>
        public void ServeSettings(params XElement[] settings)
        {
            var xml = XDocument.Parse(_siteSettings);
            xml.Root.Add(settings);
            xml.Save(SettingsFile);
            ConfigurationHelper.ReadConfigValueFromWebSource();
        }

        public static XElement Setting(string name, string value)
        {
            return new XElement("setting", new XAttribute("Name", name), value);
        }

        public void Dispose()
        {
            File.WriteAllText(SettingsFile, _siteSettings);
            Site.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
