/*
 * Checks and repairs the Windows registry setup of the client that opens .ica files. To confirm
 * the install, it reads the CurVer value under HKEY_CLASSES_ROOT, follows it to the
 * shell\open\command entry to find the executable, and reads that file's version info. The .ica
 * association is read from the per-user Explorer choice first and the class root second, and can
 * be rewritten to point at the current version. Trust and lockdown settings are checked by
 * comparing registry strings, and repaired by downloading configured .reg files and importing them
 * with reg.exe. Uninstall entries are gathered by matching display names from configuration.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZenteNor.FormsCitrix;
using ZenteNor.Properties;
using Microsoft.Win32;

namespace ZenteNor.Classes
{
    class CitrixDiagnostics
    {
        /// <summary>
        /// SetIcaClientVersionInRegister calls this after rewriting the .ica association so the
        /// Windows shell refreshes; SetLastError lets a failure code be read through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);


        /// <summary>
        ///     Get theclient version as a Version object.
        /// </summary>
        public static Version GetSupportedCitrixClientVersion()
        {
            return new Version(ConfigurationHelper.GetConfigValue("Citrix.ICAClient"));
        }

        /// <summary>
        ///     Checks if Citrix is accordingly installed
        /// </summary>
        /// <returns>true if it is installed</returns>
        public static bool CheckIfCitrixIsInstalled()
        {
            // Stays false unless each step succeeds in turn: a CurVer value exists, its
            // shell\open\command yields an executable path, and version info can be read from that
            // path; each value found is logged before the next step.
            var correctCitrix = false;
            //get CurVer Entry from Registry
            var curversion = CitrixClientVersionInRegister();
            if (!string.IsNullOrEmpty(curversion))
            {
                GeneralFunctions.WriteToLogFile(string.Format(@"Citrix.ICAClient CurVer={0}", curversion), true);
                //get the location of the client
                var clientLocation = CitrixClientLocationInRegister(curversion);
                if (!string.IsNullOrEmpty(clientLocation))
                {
                    GeneralFunctions.WriteToLogFile(string.Format(@"{0}\shell\open\command={1}", curversion, clientLocation),
                                                    true);
                    // On success TryToGetFileInformation also stores the FileVersionInfo in
                    // GeneralFunctions.Info, leaving the client's version details there for
                    // callers; a missing file makes GetVersionInfo throw FileNotFoundException,
                    // which that method catches and logs.
                    if (GeneralFunctions.TryToGetFileInformation(clientLocation))
                    {
                        correctCitrix = true;
                    }
                }
            }
            return correctCitrix;
        }

        /// <summary>
        ///     Reads Citrix Client location from the Citrix client version hive value
        /// </summary>
        /// <returns>complete path of the citrix client location</returns>
        public static string CitrixClientLocationInRegister(string subKey)
        {
            string citrixclientlocation;
            // subKey is the version name returned by CitrixClientVersionInRegister, and the
            // default value of the command key holds the launch command line; a missing key
            // returns null, which CheckIfCitrixIsInstalled treats as not installed.
            using (RegistryKey baseKey = Registry.ClassesRoot.OpenSubKey(subKey + @"\shell\open\command", false))
            {
                if (baseKey == null)
                {
                    return null;
                }
                // Lowercasing and removing quotes gives one form for the ".exe" search below,
                // matching the lowercase values the other readers return.
                citrixclientlocation = baseKey.GetValue(null).ToString().ToLower().Replace("\"", "");
            }
            // Command lines usually carry arguments after the executable: "c:\program
            // files\x\client.exe" "%1" becomes c:\program files\x\client.exe %1 once the quotes
            // are removed, LastIndexOf finds ".exe" at pos, and Substring(0, pos + 4) keeps
            // c:\program files\x\client.exe. A value already ending in "exe" is returned
            // unchanged.
            if (!citrixclientlocation.EndsWith("exe"))
            {
                var pos = citrixclientlocation.LastIndexOf(".exe", StringComparison.Ordinal);
                citrixclientlocation = citrixclientlocation.Substring(0, pos + 4);
            }
            return citrixclientlocation;
        }

        /// <summary>
        ///     Reads ICA Client association in Registry
        /// </summary>
        /// <returns>Client Association Value</returns>
        public static string IcaClientAssociationInRegistry()
        {
            // The per-user UserChoice ProgId is tried first, and the HKEY_CLASSES_ROOT\.ica
            // default is read only when the user key is missing and the first call returns null;
            // both results are lowercased, so they compare directly with the CurVer value.
            var associationkeyvalue = IcaClientAsshkcu() ?? IcaClientAssHkcr();
            return associationkeyvalue;
        }

        /// <summary>
        /// Reads the Progid value of the current user's Explorer UserChoice key for .ica; returns
        /// null only when that key is absent.
        /// </summary>
        private static string IcaClientAsshkcu()
        {
            string associationkeyvalue;
            using (RegistryKey associationkey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.ica\UserChoice", false))
            {
                if (associationkey == null)
                {
                    return null;
                }
                associationkeyvalue = associationkey.GetValue("Progid").ToString().ToLower();
            }
            return associationkeyvalue;
        }

        /// <summary>
        /// Reads the default value of HKEY_CLASSES_ROOT\.ica, the class name the extension maps to;
        /// null when the key is absent.
        /// </summary>
        private static string IcaClientAssHkcr()
        {
            string associationkeyvalue;
            using (RegistryKey associationkey = Registry.ClassesRoot.OpenSubKey(".ica", false))
            {
                if (associationkey == null)
                {
                    return null;
                }
                associationkeyvalue = associationkey.GetValue(null).ToString().ToLower();
            }
            return associationkeyvalue;
        }

        /// <summary>
        ///     SetIcaClientVersionInRegister
        /// </summary>
        public static bool SetIcaClientVersionInRegister()
        {
            // The steps run in order: point the .ica default at the current CurVer value, delete
            // the per-user FileExts\.ica tree so no UserChoice read by IcaClientAsshkcu overrides
            // it, then notify the shell. success is true only if both registry steps finish
            // without an exception. Any exception is logged and false is returned. The
            // notification runs in both cases and does not change the result.
            var success = false;
            try
            {
                using (RegistryKey associationkey = Registry.ClassesRoot.OpenSubKey(".ica", true))
                {
                    associationkey.SetValue(null, CitrixClientVersionInRegister(), RegistryValueKind.String);
                }

                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.ica", true))
                {
                    if (key != null)
                    {
                        // DeleteSubKey cannot remove a key that still has children, so the tree
                        // under .ica is emptied depth-first before the key itself is deleted
                        // below; there, throwOnMissingSubKey false makes an already missing key a
                        // no-op.
                        DeleteAllSubKeys(key);
                    }
                }
                Registry.CurrentUser.DeleteSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.ica", false);
                success = true;
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(string.Format(@"ERROR setting .ICA Association: {0}", ex), true);
            }
            try
            {
                // 0x08000000 is SHCNE_ASSOCCHANGED, used with flags 0 and both item pointers zero;
                // it tells the shell that association data changed, so icons and open actions
                // follow the new mapping.
                SHChangeNotify(0x08000000, 0x0000, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(string.Format(@"ERROR setting .ICA Association: SHChangeNotify: {0}", ex), true);
            }
            return success;
        }

        /// <summary>
        /// Each child is opened writable, emptied by the recursive call, closed when its using
        /// block ends, and only then deleted from the parent; for example .ica\OpenWithList and
        /// .ica\UserChoice are each cleared and removed, leaving .ica empty.
        /// </summary>
        private static void DeleteAllSubKeys(RegistryKey key)
        {
            foreach (string subKeyName in key.GetSubKeyNames())
            {
                using (var subKey = key.OpenSubKey(subKeyName, true))
                {
                    DeleteAllSubKeys(subKey);
                }
                key.DeleteSubKey(subKeyName);
            }
        }

        /// <summary>
        ///     Reads the Citrix client version hive Registry value
        /// </summary>
        public static string CitrixClientVersionInRegister()
        {
            // The CurVer default value names the versioned ProgId of the installed client and is
            // returned lowercased; null when the key is missing.
            string curversion;
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"Citrix.ICAClient\CurVer", false))
            {
                if (key == null)
                {
                    return null;
                }
                curversion = key.GetValue(null).ToString().ToLower();
            }
            return curversion;
        }

        /// <summary>
        ///     Check if the key with the expected value exists
        /// </summary>
        /// <param name="regkey">enum of reg hive</param>
        /// <param name="subkey">path to subkey</param>
        /// <param name="expectedValue">expected value</param>
        /// <returns>true if key with expected value exists</returns>
        private static bool CheckKey(RegistryKey regkey, string subkey, string expectedValue)
        {
            // An empty value name selects the key's default value in the registry API, so this
            // overload compares the unnamed value of subkey.
            return CheckKey(regkey, subkey, "", expectedValue);
        }

        /// <summary>
        ///     Check if the key with the expected value exists
        /// </summary>
        /// <param name="regkey">enum of reg hive</param>
        /// <param name="subkey">path to subkey</param>
        /// <param name="keyvalue">value of key</param>
        /// <param name="expectedValue">expected value</param>
        /// <returns>true if key with expected value exists</returns>
        private static bool CheckKey(RegistryKey regkey, string subkey, string keyvalue, string expectedValue)
        {
            // GetValue falls back to "none" when the value is missing, so a missing value matches
            // only an expected "none". Convert.ToString turns a DWORD such as 2 into "2", and the
            // ignore-case comparison lets "true" match "True". Any exception is logged and yields
            // false.
            var keyFound = false;
            try
            {
                GeneralFunctions.WriteToLogFile(string.Format("Looking at {0} for a subkey {1}, and expecting {2}",
                                                              regkey, subkey, expectedValue), true);
                //Opening the registry key
                using (var rk = regkey.OpenSubKey(subkey, false))
                //if essence key found.
                if (rk != null)
                {
                    GeneralFunctions.WriteToLogFile("Key found, getting value", true);
                    var curValue = Convert.ToString(rk.GetValue(keyvalue, "none"));
                    GeneralFunctions.WriteToLogFile(string.Format("Value= {0}", curValue), true);
                    if (curValue.Equals(expectedValue, StringComparison.OrdinalIgnoreCase))
                    {
                        keyFound = true;
                        GeneralFunctions.WriteToLogFile(string.Format("Value {0} matches expected value {1}", curValue, expectedValue), true);
                    }
                    else
                    {
                        GeneralFunctions.WriteToLogFile(string.Format("Value {0} does not matches expected value {1}", curValue, expectedValue), true);
                    }
                  }
                else
                {
                    GeneralFunctions.WriteToLogFile("Subkey not Found!", true);
                }
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(ex.ToString(), true);
            }

            return keyFound;
        }

        /// <summary>
        ///     Check if we have selectivetrust with all necessary settings
        /// </summary>
        /// <returns>true if we have selective Trust</returns>
        public static bool CheckSelectiveTrust()
        {
            // All six values must match, and && short-circuits, so the first mismatch ends the
            // check and later keys are neither read nor logged. Each setting is required under
            // both SOFTWARE and SOFTWARE\Wow6432Node. The first four checks compare the default
            // value of a key named after the setting, and the last two read the named value
            // EnableLockdown.
            return CheckKey(Registry.LocalMachine,
                            @"SOFTWARE\Citrix\ICA Client\Client Selective Trust\oidInternetRegion\IsIsmDeferalEnabled",
                            "True")
                   &&
                   // FileSecurityPermission
                   CheckKey(Registry.LocalMachine,
                            @"SOFTWARE\Citrix\ICA Client\Client Selective Trust\oidInternetRegionIcaAuthorizationDecision\FileSecurityPermission",
                            "2")
                   &&
                   // IsIsmDeferalEnabled
                   CheckKey(Registry.LocalMachine,
                            @"SOFTWARE\Wow6432Node\Citrix\ICA Client\Client Selective Trust\oidInternetRegion\IsIsmDeferalEnabled",
                            "True")
                   &&
                   // FileSecurityPermission
                   CheckKey(Registry.LocalMachine,
                            @"SOFTWARE\Wow6432Node\Citrix\ICA Client\Client Selective Trust\oidInternetRegionIcaAuthorizationDecision\FileSecurityPermission",
                            "2")
                   &&
                   // EnableLockdown
                   CheckKey(Registry.LocalMachine,
                            @"SOFTWARE\Citrix\ICA Client\Engine\Lockdown Profiles\All Regions",
                            "EnableLockdown",
                            "0")
                   &&
                   // EnableLockdown
                   CheckKey(Registry.LocalMachine,
                            @"SOFTWARE\Wow6432Node\Citrix\ICA Client\Engine\Lockdown Profiles\All Regions",
                            "EnableLockdown",
                            "0");
        }

        /// <summary>
        ///     Gets all Citrix install entries from the registry
        /// </summary>
        /// <returns>Uninstallstring of found Citrix installations</returns>
        public static Dictionary<string, string> GetCitrixUninstallStrings(RegistryKey uninstallKeys, bool citrixFirst)
        {
            // The configured list is comma-separated: names containing * become wildcard patterns
            // with every * removed, the rest stay exact names, and both are uppercased. For
            // "Client A*,Client B" the wildcard list gets "CLIENT A" and the exact list "CLIENT
            // B"; a space after a comma is kept because nothing trims it.
            var nonWildcardList = new List<string>();
            var wildcardList = new List<string>();
            var displayNames = ConfigurationHelper.GetConfigValue("CitrixClientDisplayNames");
            foreach (var displayName in displayNames.Split(','))
            {
                if (displayName.Contains("*"))
                {
                    wildcardList.Add(displayName.ToUpper().Replace("*", ""));
                }
                else
                {
                    nonWildcardList.Add(displayName.ToUpper());
                }
            }
            // citrixFirst only changes the second argument passed to
            // RegistryHelper.GetUninstallStrings, a fixed filter string versus empty. The
            // exact-name results form the returned dictionary, and the wildcard results are added
            // into it, where Dictionary.Add throws ArgumentException for a key that both lookups
            // return.
            if (citrixFirst)
            {
                var uninstallStrings = RegistryHelper.GetUninstallStrings(uninstallKeys, "Citrix", nonWildcardList, false);
                foreach (var entry in RegistryHelper.GetUninstallStrings(uninstallKeys, "Citrix", wildcardList, true)) // wildcard
                {
                    uninstallStrings.Add(entry.Key, entry.Value);
                }
                return uninstallStrings;
            }

            var dic = RegistryHelper.GetUninstallStrings(uninstallKeys, "", nonWildcardList, false);
            foreach (var entry in RegistryHelper.GetUninstallStrings(uninstallKeys, "", wildcardList, true))
            {
                dic.Add(entry.Key, entry.Value);
            }
            return dic;
        }

        /// <summary>
        ///     fix the Citrix CST key in the registry
        /// </summary>
        /// <returns>true if successful</returns>
        public static bool FixTheCitrixCst()
        {
            // result starts true and is ANDed with each download-and-import result, so one failing
            // file makes it false while later files are still processed. The configured list is
            // separated by ';', and each file name is the text after the last '/', so
            // ".../fixes/cst.reg" is saved as cst.reg.
            var result = true;
            try
            {
                var citrixCstRegUrls  = ConfigurationHelper.GetConfigValue("CitrixCSTRegFiles");
                foreach (var regUrl in citrixCstRegUrls.Split(';'))
                {
                    var parts = regUrl.Split('/');
                    var filename = parts[parts.Length - 1];
                    result &= DownloadAndInstallReg(regUrl, filename);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    string.Format(Resources.CitrixCSTFixingFailed,
                                  GeneralFunctions.Filename),
                    Resources.Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                GeneralFunctions.WriteToLogFile(string.Format("ERROR FixTheCitrixCST: {0}", ex), true);
            }
            return result;
        }

        private static bool DownloadAndInstallReg(string url, string name)
        {
            var result = false;
            try
            {
                string downloadLocation;
                // Adds a trailing backslash to StartupPath before appending the name, so "C:\App"
                // becomes "C:\App\cst.reg" and the .reg file is saved next to the executable.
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
                downloadLocation += name;

                // The Downloader dialog receives ConfigurationHelper.ProxyUsed, so it follows
                // whatever proxy choice the configuration load needed.
                var downloadresult = ConnectionDiagnostics.TryToDownloadFile(name, url,
                                                                                 downloadLocation);
                if (downloadresult)
                {
                    // reg.exe is taken from the system directory and given the downloaded path in
                    // quotes, keeping a StartupPath with spaces as one argument. It runs with
                    // Hidden and WaitForReturn set, and the result of StartAnExe becomes the
                    // return value.
                    var regImport = String.Format(@"{0}\{1}", Environment.SystemDirectory, @"reg.exe");
                    var importHelper = new InstallationHelper
                                           {
                                               Filename = regImport,
                                               Parameters =
                                                   string.Format("import \"{0}\"", downloadLocation),
                                               Hidden = true,
                                               WaitForReturn = true
                                           };
                    var result2 = importHelper.StartAnExe();
                    if (result2)
                    {
                        result = true;
                    }
                }
                else
                {
                    // A failed download both shows and logs the fixing-failed message, formatted
                    // with the log file path, and false is returned.
                    MessageBox.Show(
                    string.Format(Resources.CitrixCSTFixingFailed,
                                  GeneralFunctions.Filename),
                    Resources.Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                    GeneralFunctions.WriteToLogFile(string.Format(Resources.CitrixCSTFixingFailed,
                                      GeneralFunctions.Filename), true);
                                }
                }
            catch (Exception ex)
            {
                MessageBox.Show(
                    string.Format(Resources.CitrixCSTFixingFailed,
                                  GeneralFunctions.Filename),
                    Resources.Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                GeneralFunctions.WriteToLogFile(string.Format("ERROR downloadAndInstallReg {0}: {1}", url, ex), true);
            }
            return result;
        }
    }
}
