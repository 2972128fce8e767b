/*
 * Launches an external program described by the public fields, which callers set before calling
 * StartAnExe, and reports success as a boolean. Depending on WaitForReturn and WaitSeconds, it
 * returns right after the start, waits a bounded time, or waits for exit and judges the exit code.
 * Every attempt, and any exception, is written to the log.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Management;

namespace ZenteNor.Classes
{
    class InstallationHelper
    {
        public String Filename = "";
        public String Parameters = "";
        public bool WaitForReturn = true;
        public int WaitSeconds = 0;
        public bool Hidden = false;

        public bool StartAnExe()
        {
            bool result = false;
            int exitCode = 0;

            try
            {
                GeneralFunctions.WriteToLogFile(
                  String.Format("\r\nGoing to start a process:\r\nFilename:{0}\r\nParameters:{1}\r\nProperties:\r\nWait:{2}\r\nWaitSec:{3}\r\nHidden:{4}",
                  Filename,
                  Parameters,
                  WaitForReturn,
                  WaitSeconds,
                  Hidden),
                  true);

                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = Filename;
                psi.Arguments = Parameters;
                if (Hidden)
                {
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                }
                using (System.Diagnostics.Process p = new Process())
                {
                    p.StartInfo = psi;
                    p.Start();
                    if (WaitForReturn)
                    {
                        // A nonzero WaitSeconds gives a bounded wait in whole seconds, so 30
                        // becomes 30000 ms. Success then means only that the process has exited,
                        // whatever its exit code, and exitCode stays 0 in the log.
                        if (WaitSeconds != 0)
                        {
                            p.WaitForExit(WaitSeconds * 1000);
                            result = p.HasExited;
                        }
                        else
                        {
                            p.WaitForExit();
                            // Exit code 3010 is counted as success and also shows a message box
                            // from resources, so this branch blocks until the user dismisses it.
                            if (p.ExitCode == 3010)
                            {
                                result = true;
                                exitCode = p.ExitCode;
                                MessageBox.Show(string.Format(Properties.Resources.InstallationSuccessRebootRequired));
                            }
                            else
                            {
                                result = (p.ExitCode == 0);
                                exitCode = p.ExitCode;
                            }
                        }
                    }
                    else
                    {
                        // Without waiting, a successful Start alone counts as success. A start
                        // failure throws, is caught below, and leaves result false.
                        result = true;
                    }
                }

                GeneralFunctions.WriteToLogFile(
                    string.Format("Process start successfull = {0}, exitCode = {1}",
                    result,
                    exitCode),
                    true);
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(
                    String.Format("\r\nERROR Starting exe!\r\nFilename:{0}\r\nParameters:{1}\r\nError:{2}",
                    Filename,
                    Parameters,
                    ex),
                    true);
            }

            return result;
        }
    }
 }
