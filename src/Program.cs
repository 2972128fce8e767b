using System;
using System.IO;
using System.Windows.Forms;
using ZenteNor.Classes;
using ZenteNor.FormsGeneral;

namespace ZenteNor
{
    static class Program
    {
        /// <summary>
        /// Shows the banner on the Welcome screen.
        /// </summary>
        public static bool ShowLogo = true;

        /// <summary>
        /// Set by the Welcome screen: run the PingTool alone instead of the Citrix diagnostics.
        /// </summary>
        public static bool StartPingtoolOnly;

        /// <summary>
        /// The command line, handed on when the program is started again as administrator.
        /// </summary>
        public static string parameter;

        /// <summary>
        /// Set while the Citrix diagnostics run; the ping tests then ping the service's own host too.
        /// </summary>
        public static bool ChecksForCitrix;

        private const string LogFileName = "DiagTool.log";
        private const string PingLogFileName = "DiagToolPingTest.log";

        [STAThread]
        static void Main(string[] args)
        {
            parameter = string.Join(" ", args);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The temp folder takes the log until the program's own folder proves writable, so
            // the check itself has somewhere to log to.
            GeneralFunctions.Filename = Path.Combine(Path.GetTempPath(), LogFileName);
            var logFolder = IODiagnostics.IsWritable(Path.Combine(Application.StartupPath, LogFileName))
                                ? Application.StartupPath
                                : Path.GetTempPath();
            GeneralFunctions.Filename = Path.Combine(logFolder, LogFileName);
            GeneralFunctions.FilenamePingTest = Path.Combine(logFolder, PingLogFileName);
            GeneralFunctions.WriteToLogFile(string.Format("Started {0} {1}", Application.ExecutablePath, parameter), true);

            ConfigurationHelper.ReadConfigValueFromWebSource();
            UpdateHelper.DetectAndDeleteCurrentDownloader();

            Application.Run(new WelcomeForm());
            if (StartPingtoolOnly)
            {
                Application.Run(new PingTool());
            }
        }
    }
}
