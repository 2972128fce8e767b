namespace ZenteNor.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenteNor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Banner_459x1239 {
            get {
                object obj = ResourceManager.GetObject("Banner_459x1239", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repairing the selective trust settings of the Citrix client ....
        /// </summary>
        internal static string CitrixCSTFixingFailed {
            get {
                return ResourceManager.GetString("CitrixCSTFixingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Downloading at {0} kB/s.
        /// </summary>
        internal static string DownloadingAt {
            get {
                return ResourceManager.GetString("DownloadingAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download completed at {0} kB/s.
        /// </summary>
        internal static string DownloadingCompleted {
            get {
                return ResourceManager.GetString("DownloadingCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download failed..
        /// </summary>
        internal static string DownloadingFailed {
            get {
                return ResourceManager.GetString("DownloadingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error downloading the file {0}. See the log file {1} for det....
        /// </summary>
        internal static string ErrorDownloadingFile {
            get {
                return ResourceManager.GetString("ErrorDownloadingFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The program could not be started as administrator..
        /// </summary>
        internal static string ErrorRunAsAdmin {
            get {
                return ResourceManager.GetString("ErrorRunAsAdmin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text files (*.txt)|*.txt|All files (*.*)|*.*.
        /// </summary>
        internal static string ExtensionFilter {
            get {
                return ResourceManager.GetString("ExtensionFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The installation was successful. Please restart the computer....
        /// </summary>
        internal static string InstallationSuccessRebootRequired {
            get {
                return ResourceManager.GetString("InstallationSuccessRebootRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diagnostic Tool.
        /// </summary>
        internal static string MainFormTitle {
            get {
                return ResourceManager.GetString("MainFormTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next.
        /// </summary>
        internal static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A test target cannot be resolved, so the tests cannot start.....
        /// </summary>
        internal static string PingTestsFormCannotResolveDNS {
            get {
                return ResourceManager.GetString("PingTestsFormCannotResolveDNS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change targets.
        /// </summary>
        internal static string PingTestsFormChangeTargetHostnames {
            get {
                return ResourceManager.GetString("PingTestsFormChangeTargetHostnames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to create an incident and send the log files wit....
        /// </summary>
        internal static string PingTestsFormCreateIncidentPopup {
            get {
                return ResourceManager.GetString("PingTestsFormCreateIncidentPopup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download speed test pending....
        /// </summary>
        internal static string PingTestsFormDownloadSpeedTest {
            get {
                return ResourceManager.GetString("PingTestsFormDownloadSpeedTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error during the download speed test..
        /// </summary>
        internal static string PingTestsFormErrorDownloadTest {
            get {
                return ResourceManager.GetString("PingTestsFormErrorDownloadTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error during the upload speed test..
        /// </summary>
        internal static string PingTestsFormErrorUploadTest {
            get {
                return ResourceManager.GetString("PingTestsFormErrorUploadTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to stop the tests?.
        /// </summary>
        internal static string PingTestsFormMsgStopTests {
            get {
                return ResourceManager.GetString("PingTestsFormMsgStopTests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resolve targets.
        /// </summary>
        internal static string PingTestsFormResolveTargetHostnames {
            get {
                return ResourceManager.GetString("PingTestsFormResolveTargetHostnames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resume tests.
        /// </summary>
        internal static string PingTestsFormResumeTests {
            get {
                return ResourceManager.GetString("PingTestsFormResumeTests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start tests.
        /// </summary>
        internal static string PingTestsFormStartTests {
            get {
                return ResourceManager.GetString("PingTestsFormStartTests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop tests.
        /// </summary>
        internal static string PingTestsFormStopTests {
            get {
                return ResourceManager.GetString("PingTestsFormStopTests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The tests are still running. Stop them first..
        /// </summary>
        internal static string PingTestsFormTestsAreStillRunning {
            get {
                return ResourceManager.GetString("PingTestsFormTestsAreStillRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tests finished.
        /// </summary>
        internal static string PingTestsFormTestsFinished {
            get {
                return ResourceManager.GetString("PingTestsFormTestsFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ping tests to the remote host and to the service's own host.
        /// </summary>
        internal static string PingTestsFormTitle {
            get {
                return ResourceManager.GetString("PingTestsFormTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload speed test pending....
        /// </summary>
        internal static string PingTestsFormUploadSpeedTest {
            get {
                return ResourceManager.GetString("PingTestsFormUploadSpeedTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced Printing Features.
        /// </summary>
        internal static string PrinterFormAPF {
            get {
                return ResourceManager.GetString("PrinterFormAPF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The settings of a network printer cannot be changed here..
        /// </summary>
        internal static string PrinterFormCannotChangeNetworkPrinter {
            get {
                return ResourceManager.GetString("PrinterFormCannotChangeNetworkPrinter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to disable the Advanced Printing Features of the....
        /// </summary>
        internal static string PrinterFormDisableAPF {
            get {
                return ResourceManager.GetString("PrinterFormDisableAPF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to enable the Advanced Printing Features of the ....
        /// </summary>
        internal static string PrinterFormEnableAPF {
            get {
                return ResourceManager.GetString("PrinterFormEnableAPF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saving the printer settings failed. See the log file {0} for....
        /// </summary>
        internal static string PrinterFormFailedSavingSettings {
            get {
                return ResourceManager.GetString("PrinterFormFailedSavingSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No changes were made to the printer {0}..
        /// </summary>
        internal static string PrinterFormNoChangesMade {
            get {
                return ResourceManager.GetString("PrinterFormNoChangesMade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a printer to switch its Advanced Printing Features on....
        /// </summary>
        internal static string PrinterFormSelectPrinter {
            get {
                return ResourceManager.GetString("PrinterFormSelectPrinter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The printer settings were saved..
        /// </summary>
        internal static string PrinterFormSettingsSaved {
            get {
                return ResourceManager.GetString("PrinterFormSettingsSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DiagnosticReport_{0}.txt.
        /// </summary>
        internal static string ReportFilename {
            get {
                return ResourceManager.GetString("ReportFilename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file could not be saved..
        /// </summary>
        internal static string SavingFileError {
            get {
                return ResourceManager.GetString("SavingFileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saving failed.
        /// </summary>
        internal static string SavingFileErrorTitle {
            get {
                return ResourceManager.GetString("SavingFileErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Downloading the remote support program failed. See the log f....
        /// </summary>
        internal static string TeamViewerDownloadFailed {
            get {
                return ResourceManager.GetString("TeamViewerDownloadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting the remote support program failed. See the log file....
        /// </summary>
        internal static string TeamViewerStartFailed {
            get {
                return ResourceManager.GetString("TeamViewerStartFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uninstalling the old Citrix client failed. See the log file ....
        /// </summary>
        internal static string UninstallingFoundClientFailed {
            get {
                return ResourceManager.GetString("UninstallingFoundClientFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application.
        /// </summary>
        internal static string UploadLogFilesFormApplication {
            get {
                return ResourceManager.GetString("UploadLogFilesFormApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description *.
        /// </summary>
        internal static string UploadLogFilesFormDescription {
            get {
                return ResourceManager.GetString("UploadLogFilesFormDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E-mail *.
        /// </summary>
        internal static string UploadLogFilesFormEmail {
            get {
                return ResourceManager.GetString("UploadLogFilesFormEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name *.
        /// </summary>
        internal static string UploadLogFilesFormName {
            get {
                return ResourceManager.GetString("UploadLogFilesFormName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        internal static string UploadLogFilesFormPassword {
            get {
                return ResourceManager.GetString("UploadLogFilesFormPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please fill in all the required fields (marked with *)..
        /// </summary>
        internal static string UploadLogFilesFormRequiredFieldsError {
            get {
                return ResourceManager.GetString("UploadLogFilesFormRequiredFieldsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Screenshot.
        /// </summary>
        internal static string UploadLogFilesFormScreenshot {
            get {
                return ResourceManager.GetString("UploadLogFilesFormScreenshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Telephone *.
        /// </summary>
        internal static string UploadLogFilesFormTelephone {
            get {
                return ResourceManager.GetString("UploadLogFilesFormTelephone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create an incident.
        /// </summary>
        internal static string UploadLogFilesFormTitle {
            get {
                return ResourceManager.GetString("UploadLogFilesFormTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create the incident and upload.
        /// </summary>
        internal static string UploadLogFilesFormUpload {
            get {
                return ResourceManager.GetString("UploadLogFilesFormUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User name *.
        /// </summary>
        internal static string UploadLogFilesFormUserName {
            get {
                return ResourceManager.GetString("UploadLogFilesFormUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The upload failed. See the log file {0} for details..
        /// </summary>
        internal static string UploadLogsUploadFailed {
            get {
                return ResourceManager.GetString("UploadLogsUploadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The incident was created and the log files were uploaded..
        /// </summary>
        internal static string UploadLogsUploadSuccess {
            get {
                return ResourceManager.GetString("UploadLogsUploadSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload completed at {0} kB/s.
        /// </summary>
        internal static string UploadSpeedTestCompleted {
            get {
                return ResourceManager.GetString("UploadSpeedTestCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elevate as Administrator (recommended).
        /// </summary>
        internal static string WelcomeElevateAsAdminButton {
            get {
                return ResourceManager.GetString("WelcomeElevateAsAdminButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} is not running as administrator, so some checks and repa....
        /// </summary>
        internal static string WelcomeIsNotAdmin {
            get {
                return ResourceManager.GetString("WelcomeIsNotAdmin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;h3&gt;Welcome&lt;/h3&gt;&lt;p&gt;This tool checks your computer and its co....
        /// </summary>
        internal static string Welcometext {
            get {
                return ResourceManager.GetString("Welcometext", resourceCulture);
            }
        }
    }
}
