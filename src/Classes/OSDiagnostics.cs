/*
 * Collects a few operating system facts into a string dictionary by querying the local WMI
 * Win32_OperatingSystem class and reading the processor architecture from the environment. Only
 * the first returned instance is used: the loop adds its four entries and then breaks.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace ZenteNor.Classes
{
    class OSDiagnostics
    {
        public static Dictionary<string, string> GetOsInformation()
        {
            Dictionary<string, string> results = new Dictionary<string, string>();

            ManagementScope scope = new ManagementScope(@"\\.\root\cimv2");
            SelectQuery query = new SelectQuery("Win32_OperatingSystem");
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
            {
                using (ManagementObjectCollection moc = searcher.Get())
                {
                    foreach (ManagementObject mo in moc)
                    {
                        string osName = Convert.ToString(mo["Name"]);
                        // Only an index above 0 trims, so a name that starts with '|' or has none
                        // is kept whole.
                        var index = osName.IndexOf('|'); //the Name property of the operating system object returns path not just the name so we remove the path
                        if (index > 0)
                            osName = osName.Substring(0, index);
                        //object may not be null
                        if (!string.IsNullOrEmpty(osName))
                            osName = osName.Trim();
                        results.Add("Name", osName);
                        results.Add("OS Version", Convert.ToString(mo["Version"]));
                        results.Add("OS Service Pack", Convert.ToString(mo["ServicePackMajorVersion"]));
                        results.Add("OS Language", Convert.ToString(mo["OSLanguage"]));
                        mo.Dispose();
                        break;
                    }
                }
            }
                // Added outside the query, so this entry is present even when WMI returns no
                // instance. GetEnvironmentVariable yields null if the variable is unset.
                results.Add("Processor Achitecture", System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE"));

            return results;
        }
    }
}
