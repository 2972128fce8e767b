/*
 * Shared static helpers used by the other classes: appending text to log files under one lock,
 * reading file version info and file bytes, saving a report through a save dialog, launching
 * executables through InstallationHelper, decoding a digit-encoded string and running uninstall
 * command lines. Filename must be set before any logging, because every WriteToLogFile call opens
 * it for append, and many error messages are formatted with it. The support tool is first fetched
 * with ConnectionDiagnostics.TryToDownloadFile into the startup folder and then launched from that
 * same path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using ZenteNor.Properties;
using System.Windows.Forms;


namespace ZenteNor.Classes
{
    class GeneralFunctions
    {
        /// <summary>
        /// One lock object guards all three file writers, so writes from different threads never
        /// interleave; because it is shared, writes to the main log, the ping log and any ping
        /// result file all wait on each other.
        /// </summary>
        private static readonly object SyncRoot = new Object();

        //Information about the files for later when Citrix should be checked deeper.
        /// <summary>
        /// variable for the File Information
        /// </summary>
        public static FileVersionInfo Info;
        /// <summary>
        /// string for text Log File
        /// </summary>
        public static string Filename;
        /// <summary>
        /// string for ping Log File
        /// </summary>
        public static string FilenamePingTest;

        /// <summary>
        /// Trys to get the System.Diagnostics.FileVersionInfo.GetVersionInfo(Information);
        /// </summary>
        /// <param name="fileLocation"></param>
        /// <returns>true when succeed</returns>
        public static bool TryToGetFileInformation(string fileLocation)
        {
            // GetVersionInfo throws FileNotFoundException for a missing path; that is logged,
            // false is returned, and Info keeps whatever it held before.
            bool success = false;
            try
            {
                Info = FileVersionInfo.GetVersionInfo(fileLocation);
                success = true;
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(ex.ToString(),true);
            }
            return success;
        }
        /// <summary>
        /// Read the file from a given location and convert it to a byte array
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns> null if the file does not exist</returns>
        public static byte[] ReturnByteDateFromFile(string fileName)
        {
            // A missing file returns null; otherwise the whole file is read in one ReadBytes call
            // sized from FileInfo.Length, and an empty file yields an empty array rather than
            // null.
            if (!File.Exists(fileName))
            {
                return null;
            }
            var fileInfo = new FileInfo(fileName);
            var numBytes = fileInfo.Length;
            var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            var binaryReader = new BinaryReader(fileStream);
            var fileData = binaryReader.ReadBytes((int)numBytes);
            binaryReader.Close();
            fileStream.Close();
            fileStream.Dispose();
            return fileData;
        }

        /// <summary>
        /// Write data to log file
        /// </summary>
        /// <param name="textToWrite">string to be added to the file</param>
        public static void WriteToLogFile(string textToWrite)
        {
            // Without a newline, successive calls run together on one line, which lets a caller
            // build a log line in pieces.
            WriteToLogFile(textToWrite, false);
        }
        public static void WriteToLogFile(string textToWrite, bool newline)
        {
            try
            {
                // FileMode.Append creates the file if needed and writes at its end. The writer and
                // stream are disposed inside the lock, so the text is flushed before another
                // thread can open the file. A failure is shown in a message box instead of
                // propagating, so a logging error does not abort the caller.
                lock (SyncRoot)
                {
                    using (var fileStream = new FileStream(Filename, FileMode.Append))
                    {
                        using (TextWriter write = new StreamWriter(fileStream))
                        {
                            write.Write(textToWrite);
                            if (newline)
                            {
                                write.Write(Environment.NewLine);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is shown rather than logged, since writing to the log is what failed.
                MessageBox.Show("Error Writing to Logfile: " + ex, Resources.Error, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Write data to the ping results log file
        /// </summary>
        /// <param name="textToWrite"></param>
        /// <param name="newline"></param>
        public static void WriteToPingResulstLogFile(string textToWrite, bool newline)
        {
            // Same pattern as WriteToLogFile, but aimed at FilenamePingTest, which must be set
            // first.
            try
            {
                lock (SyncRoot)
                {
                    using (var fileStream = new FileStream(FilenamePingTest, FileMode.Append))
                    {
                        using (TextWriter write = new StreamWriter(fileStream))
                        {
                            write.Write(textToWrite);
                            if (newline)
                            {
                                write.Write(Environment.NewLine);
                            }
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error Writing to PingResultsLogfile: {0}", ex), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Write to a given filename with path
        /// </summary>
        /// <param name="textToWrite">text to write</param>
        /// <param name="fileLocation">Location of the file</param>
        public static void WritePingResult(string textToWrite, string fileLocation)
        {
            try
            {
                lock (SyncRoot)
                {
                    // Unlike the two writers above, the path is supplied by the caller and
                    // WriteLine always ends the entry with a newline.
                    using (var fileStream = new FileStream(fileLocation, FileMode.Append))
                    {
                        using (TextWriter write = new StreamWriter(fileStream))
                        {
                            write.WriteLine(textToWrite);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error in WritePingResult: {0}", ex), Resources.Error, MessageBoxButtons.OK,MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Make it possible to save the Log Report with a wanted name and location
        /// </summary>
        /// <param name="name">Name of the save file</param>
        /// <param name="text">what should be written in the saved file</param>
        public static void SaveReport(string name, string text)
        {
            try
            {
                // The dialog opens in the user's Personal (Documents) folder, suggesting a name
                // built from the ReportFilename resource and name; AddExtension with DefaultExt
                // "txt" appends .txt when the user types no extension. Cancelling returns without
                // writing, and WriteAllText replaces an existing file.
                var ofd = new System.Windows.Forms.SaveFileDialog
                              {
                                  InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                  FileName = String.Format(Resources.ReportFilename, name),
                                  AddExtension = true,
                                  DefaultExt = (@"txt"),
                                  Filter = Resources.ExtensionFilter
                              };
                if (ofd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                File.WriteAllText(ofd.FileName, text);

            } catch (Exception ex) {
                GeneralFunctions.WriteToLogFile("ERROR SaveReport: " + ex, true);
                MessageBox.Show(Resources.SavingFileError, Resources.SavingFileErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Wrapper to call function
        /// </summary>
        public static void StartTeamViewer()
        {
            // The tool is started only after a successful download, and each failure shows a
            // message naming the log file; because the inner methods also show a message on an
            // exception, one failure can produce two boxes.
            if (StartDownloadTeamviewer())
            {
                if(!StartTeamviewerAfterDownload())
                {
                    MessageBox.Show(String.Format(Resources.TeamViewerStartFailed, GeneralFunctions.Filename), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show(String.Format(Resources.TeamViewerDownloadFailed, GeneralFunctions.Filename), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Start TeamViewer to get support
        /// </summary>
        private static bool StartTeamviewerAfterDownload()
        {
            bool success = false;
            try
            {
                string downloadLocation;
                // This path must match the one built in StartDownloadTeamviewer, since the
                // download is written there and launched from there; the trailing-backslash check
                // turns "C:\App" into "C:\App\" before the file name is added.
                if (
                    Application.StartupPath.Substring(Application.StartupPath.Length - 1)
                    !=
                    @"\")
                {
                    downloadLocation = Application.StartupPath + @"\";
                }
                else
                {
                    downloadLocation = Application.StartupPath;
                }
                downloadLocation += "QUADENEXTeamviewerSupport.exe";
                // Hidden is not set, so InstallationHelper's default applies; WaitForReturn is
                // set, and StartAnExe's result decides the return value.
                var teamViewerStarter = new InstallationHelper
                                            {
                                                Filename = downloadLocation,
                                                WaitForReturn = true,
                                            };
                var result = teamViewerStarter.StartAnExe();
                if (result)
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(string.Format("ERROR Starting TeamViewer: {0}", ex), true);
                MessageBox.Show(String.Format(Resources.TeamViewerStartFailed, GeneralFunctions.Filename), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return success;
        }
        /// <summary>
        /// To download the last version of Teamviewer
        /// </summary>
        /// <returns>true if download was successfull</returns>
        private static bool StartDownloadTeamviewer()
        {
            bool success = false;
            try
            {
                string downloadLocation;
                if(
                   Application.StartupPath.Substring(Application.StartupPath.Length-1)
                   !=
                   @"\")
                {
                    downloadLocation = Application.StartupPath + @"\";
                }
                else
                {
                    downloadLocation = Application.StartupPath;
                }
                downloadLocation += "QUADENEXTeamviewerSupport.exe";
                // The download URL comes from configuration, so GetConfigValue's preference for
                // the web-loaded settings over app.config applies here.
                var result = ConnectionDiagnostics.TryToDownloadFile("QUADENEXTeamviewerSupport.exe", ConfigurationHelper.GetConfigValue("TeamViewerLocation"), downloadLocation);
                if (result)
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                WriteToLogFile(string.Format("ERROR TeamViewerDownload: {0}", ex), true);
                MessageBox.Show(String.Format(Resources.TeamViewerDownloadFailed, GeneralFunctions.Filename), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return success;
        }
        /// <summary>
        /// string decryption
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Decrypt(string value)
        {
            // Null or empty input returns an empty string without parsing.
            string decrypted = "";
            if (!String.IsNullOrEmpty(value))
            {
                value = value.Trim();
                // Characters 3 to 5 are read as a three-digit number, 69 is subtracted and the
                // difference is integer-divided by 3 to get the character count; for "078" that
                // gives (78 - 69) / 3 = 3.
                var howMany = Convert.ToInt32((Convert.ToInt32(value.Substring(3, 3)) - 69) / 3);
                // counter visits 9, 15, 21 and so on while it is at most howMany * 6 + 6, which
                // gives exactly howMany passes: for 3, counter is 9, 15 and 21, and 27 exceeds 24.
                // Each pass reads three digits at counter and applies the same transform, so a
                // field "264" gives (264 - 69) / 3 = 65, the char with code 65. Too short a string
                // throws ArgumentOutOfRangeException, and non-digits throw FormatException;
                // neither is caught here.
                for (int counter = 9; counter <= (howMany * 6) + 6; counter = counter + 6)
                {
                    var decimalValue = Convert.ToInt32((Convert.ToInt32(value.Substring(counter, 3)) - 69) / 3);
                    decrypted = decrypted + ((char) decimalValue);
                }
            }
            return decrypted;
        }

        /// <summary>
        /// Show Log File with notepad.exe
        /// </summary>
        public static void ShowLogFile()
        {
            // Opens the log in Notepad without waiting, so the caller continues while the log is
            // shown.
            var showLogFile = new InstallationHelper
                                  {
                                      Filename = "notepad.exe",
                                      Parameters = Filename,
                                      Hidden = false,
                                      WaitForReturn = false,
                                  };
            showLogFile.StartAnExe();
        }
        /// <summary>
        /// uninstall the found old clients
        /// </summary>
        /// <param name="uninstallstring">complete uninstall string from registry</param>
        /// <returns>true if we successful uninstalled the found client</returns>
        public static bool UninstallThisLegacyClient(string uninstallstring)
        {
            bool success = false;
            try
            {
                // Only msiexec command lines are rewritten. For example, "MsiExec.exe /I{1234}"
                // gets the system directory prepended, becoming "C:\Windows\system32\MsiExec.exe
                // /I{1234}", then gains " /passive", has /I turned into /x and gains "
                // /norestart". Regex.Escape is needed because the directory contains backslashes.
                // Other uninstall strings go straight to splitting.
                if (Regex.Match(uninstallstring, "msiexec", RegexOptions.IgnoreCase).Success)
                {
                    if (!Regex.Match(uninstallstring, Regex.Escape(Environment.SystemDirectory), RegexOptions.IgnoreCase).Success)
                    {
                        uninstallstring = string.Format(@"{0}\{1}", Environment.SystemDirectory, uninstallstring);
                    }
                    {
                        if (!Regex.Match(uninstallstring, "/passive", RegexOptions.IgnoreCase).Success)
                        {
                            uninstallstring += " /passive";
                        }
                        if (Regex.Match(uninstallstring, "/I", RegexOptions.IgnoreCase).Success)
                        {
                            uninstallstring = Regex.Replace(uninstallstring, "/I", "/x", RegexOptions.IgnoreCase);
                        }
                        if (!Regex.Match(uninstallstring, "/norestart", RegexOptions.IgnoreCase).Success)
                        {
                            uninstallstring += " /norestart";
                        }
                    }
                }

                // Splitting on '/' separates the executable from its switches; in the example
                // above, array[0] is the msiexec path and the remaining parts are re-joined as "
                // /x{1234} /passive /norestart".
                var array = uninstallstring.Split('/');

                InstallationHelper uninstallHelper;
                {
                    // The executable path is trimmed and quoted so a path with spaces stays one
                    // argument.
                    var installationHelper = new InstallationHelper { Filename = string.Format("\"{0}\"", array[0].Trim(' ')) };
                    uninstallHelper = installationHelper;
                }
                for (int i = 1; i < array.Length; i++)
                {
                    uninstallHelper.Parameters += string.Format(@" /{0}", array[i].Trim(' '));
                }
                uninstallHelper.WaitForReturn = true;
                var result2 = uninstallHelper.StartAnExe();
                if (result2)
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(string.Format("ERROR UninstallThisLegacyClient: {0}", ex), true);
            // An exception is logged and reported with a message naming the log file, and false is
            // returned.
            MessageBox.Show(String.Format(Resources.UninstallingFoundClientFailed, GeneralFunctions.Filename), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            return success;
        }
    }
}
