/*
 * Handles Windows elevation. IsAdministrator checks whether the current identity is in the
 * built-in Administrators role, and Elevate relaunches this executable through the shell with the
 * runas verb and blocks until that copy exits.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;

namespace ZenteNor.Classes
{
    class UACHelper
    {
        public static bool Elevate(String arguments = "")
        {
            try
            {
                // Arguments default to Program.parameter, and a non-empty argument passed in
                // replaces them. UseShellExecute must be true for the runas verb to take effect.
                ProcessStartInfo elevatedStartInfo = new ProcessStartInfo(Application.ExecutablePath)
                {
                    WorkingDirectory = Environment.CurrentDirectory,
                    UseShellExecute = true,
                    Verb = "runas",
                    Arguments = Program.parameter
                };
                if (!String.IsNullOrEmpty(arguments))
                {
                    elevatedStartInfo.Arguments = arguments;
                }
                using (System.Diagnostics.Process elevatedProcess = Process.Start(elevatedStartInfo))
                {
                    elevatedProcess.WaitForExit();
                }
                // True means only that the elevated copy started and exited; its exit code is not
                // checked. A cancelled prompt or start failure lands in the catch.
                return true;
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(ex.ToString(), true);
                return false;
            }
        }

        public static bool IsAdministrator()
        {
            try
            {
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                if (user != null)
                {
                    WindowsPrincipal principal = new WindowsPrincipal(user);
                    return principal.IsInRole(WindowsBuiltInRole.Administrator);
                }
                return false;
            }
            catch (Exception ex)
            {
                GeneralFunctions.WriteToLogFile(ex.ToString(), true);
                return false;
            }
        }
    }
}
