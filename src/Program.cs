/*
 * Runs a desktop diagnostic tool. It first sets up the log files and reads the configuration, then
 * shows the Welcome form and either the PingTool alone or a fixed sequence of checks. That
 * sequence covers Citrix client checks, ping tests, the printer form and follow-up offers. Each
 * Application.Run blocks until its form closes, so the forms appear strictly one after another.
 * The public static fields are state shared with the forms. Every check result and every answer to
 * a Yes/No question is written to the log, and the optional report is built from that log file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using ZenteNor.Classes;
using ZenteNor.FormsCitrix;
using ZenteNor.FormsGeneral;
using ZenteNor.Properties;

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
            // Arguments are joined with single spaces, so the arguments -a and b become "-a b".
            parameter = string.Join(" ", args);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The temp folder takes the log until the program's own folder proves writable, so
            // the check itself has somewhere to log to.
            GeneralFunctions.Filename = Path.Combine(Path.GetTempPath(), LogFileName);
            // Writability is probed against the log file's own path in the startup folder;
            // otherwise both logs stay in the temp folder.
            var logFolder = IODiagnostics.IsWritable(Path.Combine(Application.StartupPath, LogFileName))
                                ? Application.StartupPath
                                : Path.GetTempPath();
            GeneralFunctions.Filename = Path.Combine(logFolder, LogFileName);
            // The ping test log always sits in the same folder as the main log.
            GeneralFunctions.FilenamePingTest = Path.Combine(logFolder, PingLogFileName);
            GeneralFunctions.WriteToLogFile(string.Format("Started {0} {1}", Application.ExecutablePath, parameter), true);

            ConfigurationHelper.ReadConfigValueFromWebSource();
            UpdateHelper.DetectAndDeleteCurrentDownloader();

            // StartPingtoolOnly is read only after the Welcome form has closed, so that form must
            // set it before closing.
            Application.Run(new WelcomeForm());
            if (StartPingtoolOnly)
            {
                Application.Run(new PingTool());
            }
            else
            {
                RunCitrixDiagnostics();
            }
        }

        /// <summary>
        /// The Citrix diagnostics that follow the Welcome screen's Next.
        /// </summary>
        private static void RunCitrixDiagnostics()
        {
            // This is set before PingTests is run, so the ping tests also include the service's
            // own host.
            ChecksForCitrix = true;
            foreach (var pair in OSDiagnostics.GetOsInformation())
            {
                GeneralFunctions.WriteToLogFile(string.Format("{0}: {1}", pair.Key, pair.Value), true);
            }
            CheckConnection();
            CheckCitrixClient();
            CheckLegacyClients();
            Application.Run(new PingTests());
            Application.Run(new PrinterForm());
            OfferFollowUps();
        }

        /// <summary>
        /// Checks the service's own site, the second of the HTTP ping URLs.
        /// </summary>
        private static void CheckConnection()
        {
            var site = new Uri(ConfigurationHelper.GetConfigValue("HttpPingTestsUrls").Split(';')[1]);
            GeneralFunctions.WriteToLogFile(string.Format("{0} resolvable: {1}", site.Host, ConnectionDiagnostics.UrlResolvable(site.Host)), true);
            GeneralFunctions.WriteToLogFile(string.Format("Port {0} of {1} open: {2}", site.Port, site.Host, ConnectionDiagnostics.IsSpecificPortOpen(site.Host, site.Port)), true);
        }

        internal static void CheckCitrixClient()
        {
            if (!CitrixDiagnostics.CheckIfCitrixIsInstalled())
            {
                GeneralFunctions.WriteToLogFile("No Citrix client is installed", true);
                return;
            }

            var info = GeneralFunctions.Info;
            var installed = new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
            var supported = CitrixDiagnostics.GetSupportedCitrixClientVersion();
            var comparison = installed.CompareTo(supported);
            GeneralFunctions.WriteToLogFile(string.Format("Citrix client {0} is {1} the supported version {2}", installed,
                                                          comparison < 0 ? "older than" : comparison == 0 ? "equal to" : "newer than", supported), true);

            var association = CitrixDiagnostics.IcaClientAssociationInRegistry();
            var client = CitrixDiagnostics.CitrixClientVersionInRegister();
            GeneralFunctions.WriteToLogFile(string.Format(".ica files open with {0}, the client is {1}", association, client), true);
            // The question is asked only when the association differs from the client, because &&
            // stops early.
            if (association != client && Ask(string.Format(".ica files do not open with the Citrix client {0}. Do you want to repair this?", client)))
            {
                GeneralFunctions.WriteToLogFile(string.Format("Repaired the .ica association: {0}", CitrixDiagnostics.SetIcaClientVersionInRegister()), true);
            }

            var selectiveTrust = CitrixDiagnostics.CheckSelectiveTrust();
            GeneralFunctions.WriteToLogFile(string.Format("Selective trust set: {0}", selectiveTrust), true);
            // The repair is offered only when the selective trust check returns false.
            if (!selectiveTrust && Ask("The selective trust settings of the Citrix client are not set. Do you want to repair them?"))
            {
                GeneralFunctions.WriteToLogFile(string.Format("Repaired the selective trust settings: {0}", CitrixDiagnostics.FixTheCitrixCst()), true);
            }
        }

        internal static void CheckLegacyClients()
        {
            // The using block closes the registry key after every legacy client has been handled.
            using (var uninstallKeys = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
            {
                var legacyClients = CitrixDiagnostics.GetCitrixUninstallStrings(uninstallKeys, true);
                if (legacyClients.Count == 0)
                {
                    // The second lookup, with false, runs only when the first one finds no
                    // entries. Keys are shown to the user, and values are passed on to the
                    // uninstall call.
                    legacyClients = CitrixDiagnostics.GetCitrixUninstallStrings(uninstallKeys, false);
                }
                foreach (var legacyClient in legacyClients)
                {
                    GeneralFunctions.WriteToLogFile(string.Format("Legacy client found: {0}", legacyClient.Key), true);
                    if (Ask(string.Format("The old Citrix client {0} is installed. Do you want to uninstall it?", legacyClient.Key)))
                    {
                        GeneralFunctions.WriteToLogFile(string.Format("Uninstalled {0}: {1}", legacyClient.Key, GeneralFunctions.UninstallThisLegacyClient(legacyClient.Value)), true);
                    }
                }
            }
        }

        private static void OfferFollowUps()
        {
            if (Ask("Do you want to save a report of the checks?"))
            {
                // The whole log is read at this moment, so the report includes every entry so far,
                // including the Yes just logged by Ask.
                GeneralFunctions.SaveReport(Environment.MachineName, File.ReadAllText(GeneralFunctions.Filename));
            }
            if (Ask("Do you want to see the log file?"))
            {
                GeneralFunctions.ShowLogFile();
            }
            if (Ask("Do you want to start remote support?"))
            {
                GeneralFunctions.StartTeamViewer();
            }
            // The updater is started only when the user agrees and the download reports success.
            if (Ask("Do you want to update this tool?") && UpdateHelper.TryToDownloadUpdater())
            {
                GeneralFunctions.WriteToLogFile(string.Format("Updater started: {0}", UpdateHelper.ExecUpdater()), true);
            }
        }

        private static bool Ask(string question)
        {
            var yes = MessageBox.Show(question, Resources.MainFormTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            // The question and its answer are both logged, so the log records each decision the
            // user made.
            GeneralFunctions.WriteToLogFile(string.Format("{0} {1}", question, yes ? "Yes" : "No"), true);
            return yes;
        }
    }
}
