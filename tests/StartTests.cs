using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZenteNor.Classes;
using ZenteNor.FormsGeneral;

namespace ZenteNor.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        [Fact]
        public void StartPingToolOnlyPingsBothTargetsInPairedRows()
        {
            Program.StartPingtoolOnly = false;
            var program = Ui.StartProgram();

            var welcome = Ui.Form<WelcomeForm>();
            Ui.Click(welcome, "btnPingTool");
            var pingTool = Ui.Form<PingTool>();
            Ui.Click(pingTool, "btnStartStop");

            var row = Ui.Until(() => Ui.Rows(pingTool, "lstPingResults").FirstOrDefault(r => r[1] != "-" && r[3] != "-"), "a paired row");
            Assert.Equal("127.0.0.1", row[1]);
            Assert.Equal("127.0.0.1", row[3]);

            Ui.Click(pingTool, "btnStartStop");
            Assert.Equal(Properties.Resources.PingTestsFormCreateIncidentPopup, Ui.ExitPingForm(pingTool));
            Assert.True(program.WaitOne(10000));

            Assert.Contains(File.ReadAllLines(GeneralFunctions.FilenamePingTest), l => l.EndsWith(string.Join(";", row.Skip(1))) && l.StartsWith(row[0]));
        }
    }
}
