using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using ZenteNor.Classes;
using ZenteNor.FormsCitrix;
using ZenteNor.Properties;

namespace ZenteNor.Tests
{
    /// <summary>
    /// Printer settings and OS information, answered by the WMI stand-in from a copy of its data.
    /// </summary>
    [Collection("Program")]
    public class WmiTests : IDisposable
    {
        private readonly string _data;

        public WmiTests(ProgramFixture fixture)
        {
            _data = Path.Combine(fixture.Folder, "wmi-data");
            Directory.CreateDirectory(_data);
            // Overwriting replaces any printer changes that an earlier test wrote into the shared
            // folder.
            foreach (var file in Directory.GetFiles("wmi-data"))
                File.Copy(file, Path.Combine(_data, Path.GetFileName(file)), true);
            Environment.SetEnvironmentVariable("WMI_STANDIN_DATA", _data);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WMI_STANDIN_DATA", null);
        }

        [Fact]
        public void PrinterFormTogglesAdvancedPrintingFeaturesOfLocalPrintersOnly()
        {
            var closed = Ui.Show(() => new PrinterForm());
            var form = Ui.Form<PrinterForm>();
            // Waits until all three printers are listed before reading the rows.
            var rows = Ui.Until(() => Ui.Rows(form, "lstPrinters").Length == 3 ? Ui.Rows(form, "lstPrinters") : null, "the printers");
            Assert.Equal(new[] { "Office Laser (Mary's desk)", "Generic PCL 6 Printer", "False", "Enabled" }, rows[0]);
            Assert.Equal(new[] { @"\\printsrv\Floor 2", "Generic PostScript Printer", "True", "Enabled" }, rows[2]);

            // Answering Yes to disabling the feature for row 0 turns its last cell to "Disabled"
            // and its RawOnly to "True".
            Ui.Select(form, "lstPrinters", 0);
            Assert.Equal(string.Format(Resources.PrinterFormDisableAPF, "Office Laser (Mary's desk)"), Ui.Answer("Yes"));
            Ui.Until(() => Ui.Rows(form, "lstPrinters")[0][3] == "Disabled", "the list to show the change");
            Assert.Equal(Resources.PrinterFormSettingsSaved, Ui.Text(form, "lblMessage"));
            Assert.Equal("True", RawOnly("Office Laser (Mary's desk)"));

            // Row 2 is a network printer, so the change is refused and its RawOnly stays "False".
            Ui.Select(form, "lstPrinters", 2);
            Assert.Equal(Resources.PrinterFormCannotChangeNetworkPrinter, Ui.Answer("OK"));
            Assert.Equal("False", RawOnly(@"\\printsrv\Floor 2"));

            // Answering No leaves row 1 "Disabled" and its RawOnly "True".
            Ui.Select(form, "lstPrinters", 1);
            Assert.Equal(string.Format(Resources.PrinterFormEnableAPF, "Label Printer"), Ui.Answer("No"));
            Ui.Until(() => Ui.Text(form, "lblMessage") == string.Format(Resources.PrinterFormNoChangesMade, "Label Printer"), "the no-change message");
            Assert.Equal("Disabled", Ui.Rows(form, "lstPrinters")[1][3]);
            Assert.Equal("True", RawOnly("Label Printer"));

            Ui.Click(form, "btnExit");
            Assert.True(closed.WaitOne(10000));
        }

        [Fact]
        public void OsInformationGivesTheOperatingSystemAndTheProcessorArchitecture()
        {
            var information = OSDiagnostics.GetOsInformation();

            Assert.Equal("Microsoft Windows 10 Pro", information["Name"]);
            Assert.Equal("10.0.19045", information["OS Version"]);
            Assert.Equal("0", information["OS Service Pack"]);
            Assert.Equal("1033", information["OS Language"]);
            // The key is checked exactly as the program spells it.
            Assert.Contains("Processor Achitecture", information.Keys);
        }

        /// <summary>
        /// Single throws when the printer is missing or listed twice.
        /// </summary>
        private string RawOnly(string printer)
        {
            return XDocument.Load(Path.Combine(_data, "Win32_Printer.xml")).Root.Elements("object")
                            .Single(o => (string)o.Attribute("Name") == printer).Attribute("RawOnly").Value;
        }
    }
}
