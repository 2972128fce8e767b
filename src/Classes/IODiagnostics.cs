/*
 * Tests whether a file can be written by first checking code-access write permission and then
 * opening the file in append mode and writing a line to it. Any failure is logged and reported as
 * false.
 */
using System;
using System.Security.Permissions;
using System.IO;
using System.Security;

namespace ZenteNor.Classes
{
    class IODiagnostics
    {
        public static bool IsWritable(string filename)
        {
            bool writable = false;
            //Check permission
            if (SecurityManager.IsGranted(new FileIOPermission(FileIOPermissionAccess.Write, filename)))
            {
                try
                {
                    // Attempt to write.
                    using (FileStream fs = new FileStream(filename, FileMode.Append))
                    {
                        using (TextWriter tw = new StreamWriter(fs))
                        {
                            tw.WriteLine("QUADENEX File Security Check");
                            // Set only after the write call returns, so an exception from opening
                            // or writing leaves the result false.
                            writable = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    GeneralFunctions.WriteToLogFile(ex.ToString(), true);
                }
            }
            return writable;
        }
    }
}
