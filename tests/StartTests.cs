/*
 * Starts the whole program through Ui.StartProgram, clicks through its windows as a user would,
 * and then checks what the run left in the log files and the updater file. Both tests belong to
 * the "Program" collection, so they share one ProgramFixture with its site, port and log folder.
 * Each test sets the static Program.StartPingtoolOnly before Main runs, because that flag is
 * shared by every test in the process. Each test waits for the program's main method to return
 * before it checks any files.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZenteNor.Classes;
using ZenteNor.FormsCitrix;
using ZenteNor.FormsGeneral;

namespace ZenteNor.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        /// <summary>
        /// Sits in the program's startup folder. The first test checks that the run removes it, and
        /// the second compares it with the site's download.
        /// </summary>
        private static readonly string Updater = Path.Combine(Application.StartupPath, "DiagUpdater.exe");

        [Fact]
        public void StartPingToolOnlyPingsBothTargetsInPairedRows()
        {
            Program.StartPingtoolOnly = false;
            // Plants a file here so the end of the run can show whether it was removed.
            File.WriteAllText(Updater, "an old updater");
            var program = Ui.StartProgram();

            var welcome = Ui.Form<WelcomeForm>();
            Ui.Click(welcome, "btnPingTool");
            var pingTool = Ui.Form<PingTool>();
            Ui.Click(pingTool, "btnStartStop");

            // Until polls every 100 ms for up to 30 s. A row counts only once neither target cell
            // holds "-".
            var row = Ui.Until(() => Ui.Rows(pingTool, "lstPingResults").FirstOrDefault(r => r[1] != "-" && r[3] != "-"), "a paired row");
            Assert.Equal("127.0.0.1", row[1]);
            Assert.Equal("127.0.0.1", row[3]);

            Ui.Click(pingTool, "btnStartStop");
            // ExitPingForm waits 3 s for the stopped round, clicks Exit, answers No to the
            // incident offer and returns that offer's text.
            Assert.Equal(Properties.Resources.PingTestsFormCreateIncidentPopup, Ui.ExitPingForm(pingTool));
            Assert.True(program.WaitOne(10000));

            Assert.False(File.Exists(Updater));
            // Cell 0 starts the logged line, and the cells from 1 on end it, joined by semicolons.
            // For example, the row [a, b, c] needs a line that starts with a and ends with "b;c".
            Assert.Contains(File.ReadAllLines(GeneralFunctions.FilenamePingTest), l => l.EndsWith(string.Join(";", row.Skip(1))) && l.StartsWith(row[0]));
        }
    
        [Fact]
        public void NextRunsTheCitrixDiagnosticsWithPingTestsThatStopAndResume()
        {
            Program.StartPingtoolOnly = false;
            var program = Ui.StartProgram();
            Ui.Click(Ui.Form<WelcomeForm>(), "btnNext");

            var pingTests = Ui.Form<PingTests>();
            Ui.Click(pingTests, "btnStartStop");
            Ui.Until(() => Ui.Rows(pingTests, "lstGoogleResults").Length > 0 && Ui.Rows(pingTests, "lstSslproxyResults").Length > 0, "rows in both lists");
            // The progress bar is read on its form's thread through Ui.On.
            Ui.Until(() => Ui.On(pingTests, () => Ui.Control<ProgressBar>(pingTests, "progressBar1").Value > 0), "the countdown");
            Ui.Click(pingTests, "btnStartStop");
            Assert.Equal(Properties.Resources.PingTestsFormMsgStopTests, Ui.Answer("Yes"));
            Ui.Until(() => Ui.Text(pingTests, "btnStartStop") == Properties.Resources.PingTestsFormResumeTests, "the resume button");

            // Rows and log length are taken after the stopped round has ended. After resuming,
            // only text past the offset "logged" is searched.
            var rows = Ui.Rows(pingTests, "lstGoogleResults").Length;
            Thread.Sleep(3000); // the stopped round ends first
            var logged = File.ReadAllText(GeneralFunctions.Filename).Length;
            Ui.Click(pingTests, "btnStartStop");
            // "rows + 1" requires at least two new rows, so one late row from the stopped round
            // does not pass.
            Ui.Until(() => Ui.Rows(pingTests, "lstGoogleResults").Length > rows + 1, "rows after resuming");
            Ui.Until(() => File.ReadAllText(GeneralFunctions.Filename).Substring(logged).Contains("Upload completed"), "the upload test after resuming");
            Thread.Sleep(1000);
            // Exactly one download since resuming; a second run of the download test would fail
            // here.
            Assert.Single(Regex.Matches(File.ReadAllText(GeneralFunctions.Filename).Substring(logged), "Download completed"));
            Ui.Click(pingTests, "btnStartStop");
            Ui.Answer("Yes");
            Ui.ExitPingForm(pingTests);

            Ui.Click(Ui.Form<PrinterForm>(), "btnExit");
            // Three questions come before the update offer, and each gets No; the fourth is
            // answered Yes.
            for (var question = 0; question < 3; question++)
                Ui.Answer("No");
            Assert.Equal("Do you want to update this tool?", Ui.Answer("Yes"));
            Assert.True(program.WaitOne(10000));

            Assert.Equal(File.ReadAllBytes(Path.Combine("site", "downloads", "DiagUpdater.exe")), File.ReadAllBytes(Updater));

            var log = File.ReadAllText(GeneralFunctions.Filename);
            Assert.Contains("Name: Microsoft Windows 10 Pro", log);
            Assert.Contains("127.0.0.1 resolvable: True", log);
            Assert.Contains("Port 8765 of 127.0.0.1 open: True", log);
            Assert.Contains("No Citrix client is installed", log);
            Assert.Contains("Updater started: ", log);
        }
    }
}
