/*
 * Each test writes Citrix keys into the registry, runs one of Program's Citrix checks or a helper,
 * then checks the log file at GeneralFunctions.Filename or the registry. The constructor and
 * Dispose both clear those keys, so every test starts and ends without them. Because xUnit makes a
 * new instance for each test and puts the "Program" collection's tests one after another, this
 * class never runs alongside PingToolTests, which writes to the same log.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;
using ZenteNor.Classes;

namespace ZenteNor.Tests
{
    /// <summary>
    /// The Citrix checks of Program's run against keys that each test makes in Mono's registry.
    /// </summary>
    [Collection("Program")]
    public class CitrixTests : IDisposable
    {
        /// <summary>
        /// Dispose deletes only the two subkeys that
        /// LegacyClientsAreFoundByPlainAndWildcardDisplayNames makes under this key, not the key
        /// itself.
        /// </summary>
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        private readonly ProgramFixture _fixture;

        public CitrixTests(ProgramFixture fixture)
        {
            _fixture = fixture;
            // Clearing first removes keys left by a run that stopped before its Dispose.
            Dispose();
        }

        public void Dispose()
        {
            // The false argument stops DeleteSubKeyTree from throwing when the key is missing, so
            // clearing also works on an empty registry.
            Registry.ClassesRoot.DeleteSubKeyTree("Citrix.ICAClient", false);
            Registry.ClassesRoot.DeleteSubKeyTree("Citrix.ICAClient.2", false);
            Registry.ClassesRoot.DeleteSubKeyTree(".ica", false);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Citrix", false);
            // SetSelectiveTrust makes keys under SOFTWARE\Wow6432Node\Citrix, so the whole
            // Wow6432Node tree is deleted with them.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Wow6432Node", false);
            Registry.LocalMachine.DeleteSubKeyTree(Uninstall + @"\CitrixOnlinePluginPackWeb", false);
            Registry.LocalMachine.DeleteSubKeyTree(Uninstall + @"\Citrix.Receiver", false);
        }

        [Fact]
        public void AClientAtTheSupportedVersionIsFoundAndLogged()
        {
            InstallClient(".ica");
            // With "2", both FileSecurityPermission values are "2", which the check is expected to
            // log as "Selective trust set: True".
            SetSelectiveTrust("2");

            Ui.Run(Program.CheckCitrixClient).WaitOne();

            var log = File.ReadAllText(GeneralFunctions.Filename);
            Assert.Contains("Citrix client 19.12.0.23 is equal to the supported version 19.12.0.23", log);
            Assert.Contains("Selective trust set: True", log);
        }

        [Fact]
        public void AMismatchedAssociationIsRepairedAfterYesAndSelectiveTrustWithOneValueOffIsReported()
        {
            // The .ica default now differs from the Citrix.ICAClient.2 that CurVer names. With
            // "1", only the Wow6432Node FileSecurityPermission is off (2 and 1).
            InstallClient("another.program");
            SetSelectiveTrust("1");

            var done = Ui.Run(Program.CheckCitrixClient);
            // The association question is expected first and the selective trust question second.
            // Both compare lowercased names.
            Assert.Contains(".ica files do not open with the Citrix client citrix.icaclient.2", Ui.Answer("Yes"));
            Assert.Contains("selective trust", Ui.Answer("No"));
            // A wait of 10 seconds, so a check that never ends fails the test instead of hanging
            // it.
            Assert.True(done.WaitOne(10000));

            // GetValue(null) reads the default value. After "Yes" the repair is expected to have
            // written the lowercased name.
            Assert.Equal("citrix.icaclient.2", Registry.ClassesRoot.OpenSubKey(".ica").GetValue(null));
            // Answering "No" leaves the off value in place, so the log still reports False.
            Assert.Contains("Selective trust set: False", File.ReadAllText(GeneralFunctions.Filename));
        }

        [Fact]
        public void LegacyClientsAreFoundByPlainAndWildcardDisplayNames()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(Uninstall + @"\CitrixOnlinePluginPackWeb"))
            {
                key.SetValue("DisplayName", "Citrix Online Plug-in");
                key.SetValue("UninstallString", "MsiExec.exe /I{00000000-0000-0000-0000-000000000001}");
            }
            using (var key = Registry.LocalMachine.CreateSubKey(Uninstall + @"\Citrix.Receiver"))
            {
                key.SetValue("DisplayName", "Citrix Receiver 4.12");
                key.SetValue("UninstallString", @"C:\ProgramData\Citrix\Citrix Receiver 4.12\TrolleyExpress.exe /uninstall");
            }

            var done = Ui.Run(Program.CheckLegacyClients);
            // The two question texts are joined, so the asserts below accept them in either order.
            var questions = Ui.Answer("No") + Ui.Answer("No");
            Assert.True(done.WaitOne(10000));

            Assert.Contains("Citrix Online Plug-in", questions);
            Assert.Contains("Citrix Receiver 4.12", questions);
        }

        [Fact]
        public void IsWritableTellsAWritablePathFromAnUnwritableOne()
        {
            Assert.True(IODiagnostics.IsWritable(Path.Combine(_fixture.Folder, "writable.txt")));
            // A file in a folder that does not exist must count as not writable.
            Assert.False(IODiagnostics.IsWritable(Path.Combine(_fixture.Folder, "no such folder", "writable.txt")));

            var log = Path.Combine(_fixture.Folder, "kept.log");
            File.WriteAllText(log, "an earlier run\n");
            Assert.True(IODiagnostics.IsWritable(log));
            // The check must keep an existing file's content, not truncate it.
            Assert.StartsWith("an earlier run\n", File.ReadAllText(log));
        }

        [Fact]
        public void AnInstallerGivenSecondsToFinishIsWaitedFor()
        {
            // sleep 1 ends after about a second, well within the 30 seconds, so StartAnExe must
            // return true.
            Assert.True(new InstallationHelper { Filename = "sleep", Parameters = "1", WaitSeconds = 30 }.StartAnExe());
        }

        /// <summary>
        /// The test assembly, whose file version is the supported one, stands in for the client.
        /// </summary>
        private void InstallClient(string icaAssociation)
        {
            var client = Path.Combine(_fixture.Folder, "wfica32.exe");
            // The overwrite flag lets every test replace the copy that an earlier test left.
            File.Copy(typeof(CitrixTests).Assembly.Location, client, true);
            Registry.ClassesRoot.CreateSubKey(@"Citrix.ICAClient\CurVer").SetValue(null, "Citrix.ICAClient.2");
            // The quotes keep a path with spaces as one argument, and %1 stands for the .ica file.
            Registry.ClassesRoot.CreateSubKey(@"Citrix.ICAClient.2\shell\open\command").SetValue(null, "\"" + client + "\" %1");
            // ".ica" selects the matching association. Any other string is written as it is, to
            // make a mismatch.
            Registry.ClassesRoot.CreateSubKey(".ica").SetValue(null, icaAssociation == ".ica" ? "Citrix.ICAClient.2" : icaAssociation);
        }

        private static void SetSelectiveTrust(string wow6432FileSecurityPermission)
        {
            // The same keys go under both registry views, because the check may read either.
            foreach (var client in new[] { @"SOFTWARE\Citrix\ICA Client", @"SOFTWARE\Wow6432Node\Citrix\ICA Client" })
            {
                Registry.LocalMachine.CreateSubKey(client + @"\Client Selective Trust\oidInternetRegion\IsIsmDeferalEnabled").SetValue(null, "True");
                Registry.LocalMachine.CreateSubKey(client + @"\Client Selective Trust\oidInternetRegionIcaAuthorizationDecision\FileSecurityPermission")
                        .SetValue(null, client.Contains("Wow6432Node") ? wow6432FileSecurityPermission : "2");
                Registry.LocalMachine.CreateSubKey(client + @"\Engine\Lockdown Profiles\All Regions").SetValue("EnableLockdown", "0");
            }
        }
    }
}
