/*
 * Replaces a local updater program in three steps that share two static fields and must run in
 * order. DetectAndDeleteCurrentDownloader reads the configured location, computes the local target
 * path and deletes any file there. TryToDownloadUpdater downloads to that path, and ExecUpdater
 * starts it without waiting.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ZenteNor.Classes
{
    class UpdateHelper
    {
        private static string _updaterFullName;
        private static string _updaterNewLocation;

        public static void DetectAndDeleteCurrentDownloader()
        {
            try
            {
                _updaterFullName = ConfigurationHelper.GetConfigValue("DiagUpdateToolLocation");

                // The local file name is the text after the last '/', so "a/b/upd.exe" gives
                // "upd.exe".
                var tempSplit = _updaterFullName.Split('/');
                var _updaterFilename = tempSplit[tempSplit.Length - 1];

                //Generates the updater's filename containing full path
                string result = Application.StartupPath;
                // Adds a backslash only when the startup path does not already end in one, so both
                // forms give a single separator.
                if (Application.StartupPath.Substring(Application.StartupPath.Length - 1) != "\\")
                {
                    result = Application.StartupPath + @"\" + _updaterFilename;
                }
                else
                {
                    result = Application.StartupPath + _updaterFilename;
                }

                _updaterNewLocation = result;

                //Tries to remove previous downloader file
                if (File.Exists(result))
                {
                    // A deletion failure, such as a file in use, is caught and logged, but
                    // _updaterNewLocation is already set, so later steps still use this path.
                    File.Delete(result);
                }
                else { Console.WriteLine("ok"); }
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(ex.ToString(), true);
            }
        }

        public static bool TryToDownloadUpdater()
        {
            bool result = false;
            try
            {
                result = ConnectionDiagnostics.TryToDownloadFile("QUADENEX Diagnostic Updater", _updaterFullName, _updaterNewLocation);
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(ex.ToString(), true);
            }

            return result;
        }

        public static bool ExecUpdater()
        {
            bool result = false;

            //Execs current downloaded updater
            try
            {
                InstallationHelper insHelper = new InstallationHelper();
                insHelper.Filename = _updaterNewLocation;
                insHelper.WaitForReturn = false;
                result = insHelper.StartAnExe();
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(ex.ToString(), true);
            }

            return result;
        }

    }
}
