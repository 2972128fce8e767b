using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZenteNor.Classes;
using ZenteNor.FormsCitrix;
using ZenteNor.Properties;

namespace ZenteNor.Tests
{
    [Collection("Program")]
    public class UploadLogFilesTests
    {
        /// <summary>
        /// Supplied by xUnit because the class is in the "Program" collection.
        /// </summary>
        private readonly ProgramFixture _fixture;

        public UploadLogFilesTests(ProgramFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void AnEmptyRequiredFieldIsRefusedAndAFullFormArrivesWhole()
        {
            // Gives the upload a ping log to read.
            GeneralFunctions.WriteToPingResulstLogFile("ping results", true);
            var screenshot = Path.Combine(_fixture.Folder, "screenshot.png");
            File.WriteAllBytes(screenshot, new byte[] { 137, 80, 78, 71, 1, 2, 3 });
            // The incident folder may not exist before the first upload, so a missing folder
            // counts as zero.
            var incidents = Directory.Exists(_fixture.IncidentFolder) ? Directory.GetDirectories(_fixture.IncidentFolder).Length : 0;

            var closed = Ui.Show(() => new UploadLogFiles());
            var form = Ui.Form<UploadLogFiles>();
            Ui.SetText(form, "txtUserName", "jdoe");
            Ui.SetText(form, "txtName", "J. Doe");
            Ui.SetText(form, "txtTelephone", "0123");
            Ui.SetText(form, "txtEmail", "jdoe@example.org");
            Ui.SetText(form, "txtPassWord", "the-users-password");
            Ui.Click(form, "btnUpload");
            Assert.Equal(Resources.UploadLogFilesFormRequiredFieldsError, Ui.Answer("OK"));
            // Nothing is uploaded while a required field is empty, so the directory count is
            // unchanged.
            Assert.Equal(incidents, Directory.Exists(_fixture.IncidentFolder) ? Directory.GetDirectories(_fixture.IncidentFolder).Length : 0);

            Ui.SetText(form, "txtDescription", "No session starts.");
            Ui.SetText(form, "txtScreenshotFile", screenshot);
            Ui.Click(form, "btnUpload");
            Assert.Equal(Resources.UploadLogsUploadSuccess, Ui.Answer("OK"));
            Ui.Click(form, "btnExit");
            Assert.True(closed.WaitOne(10000));

            // Other tests also add incidents, so the newest one by creation time belongs to this
            // upload.
            var incident = Directory.GetDirectories(_fixture.IncidentFolder).OrderBy(Directory.GetCreationTime).Last();
            var ticket = File.ReadAllText(Path.Combine(incident, "ticket.txt"));
            Assert.Contains("Username: jdoe", ticket);
            Assert.Contains("Description: No session starts.", ticket);
            // The password field is filled in but must not appear in the ticket.
            Assert.DoesNotContain("the-users-password", ticket);
            // The program keeps logging after the upload, so the uploaded copy only has to be a
            // prefix of the current log.
            Assert.StartsWith(File.ReadAllText(Path.Combine(incident, "logfile.txt")), File.ReadAllText(GeneralFunctions.Filename));
            Assert.Equal(File.ReadAllBytes(GeneralFunctions.FilenamePingTest), File.ReadAllBytes(Path.Combine(incident, "pingtest.txt")));
            Assert.Equal(File.ReadAllBytes(screenshot), File.ReadAllBytes(Path.Combine(incident, "screenshot.png")));
        }

        [Fact]
        public void AnUploadThatCannotReadThePingLogLeavesTheFormReadyToTryAgain()
        {
            GeneralFunctions.WriteToPingResulstLogFile("ping results", true);
            var closed = Ui.Show(() => new UploadLogFiles());
            var form = Ui.Form<UploadLogFiles>();
            foreach (var field in new[] { "txtUserName", "txtName", "txtTelephone", "txtEmail", "txtDescription" })
                Ui.SetText(form, field, "filled in");

            // FileShare.None keeps the program from reading the ping log until the stream is
            // disposed.
            using (new FileStream(GeneralFunctions.FilenamePingTest, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Ui.Click(form, "btnUpload");
                Assert.Equal(string.Format(Resources.UploadLogsUploadFailed, GeneralFunctions.Filename), Ui.Answer("OK"));
            }
            var description = Ui.Control<TextBox>(form, "txtDescription");
            // The retry waits until the description field accepts input again.
            Ui.Until(() => Ui.On(description, () => description.Enabled), "the description to be editable again");

            // The lock is gone now, so the same fields upload successfully.
            Ui.Click(form, "btnUpload");
            Assert.Equal(Resources.UploadLogsUploadSuccess, Ui.Answer("OK"));
            Ui.Click(form, "btnExit");
            Assert.True(closed.WaitOne(10000));
        }
    }
}
