using System;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace cysaLin.Objects
{
    /// <summary>Helpers to identify the installed Outlook and Office version
    /// </summary>
    public class OutlookVersion
    {
        /// <summary>Enumeration of Office components
        /// </summary>
        public enum OfficeComponent
        {
            /// <summary>
            /// Word component
            /// </summary>
            Word = 0,

            /// <summary>
            /// Excel component
            /// </summary>
            Excel = 1,

            /// <summary>
            /// PowerPoint component
            /// </summary>
            PowerPoint = 2,

            /// <summary>
            /// Outlook component
            /// </summary>
            Outlook = 3,
        }

        // Declarations
        private const String RegKey = @"Software\Microsoft\Windows\CurrentVersion\App Paths";

        // Methods
        /// <summary>
        /// Identify which office version is being used. Needed for Outlook
        /// </summary>
        public static string GetOutlookVersion()
        {
            string officeVersion = string.Empty;

            // Any failure is swallowed, so callers get either a name, the raw version string or an
            // empty string, never an exception.
            try
            {
                string pathToOutlookExe = GetComponentPath(OfficeComponent.Outlook);
                // Set before parsing, so an unmatched major version such as 16 is returned as the
                // raw version string instead of a name.
                officeVersion = ThisAddIn.outlookApp.Version;

                // Only the part before the first dot is parsed, so "15.0.4420.1017" gives 15. A
                // non-numeric version throws and lands in the catch, which returns the raw version
                // string already stored.
                int majorVersion = int.Parse(officeVersion.Split('.')[0].ToString());
                switch (majorVersion)
                {
                    case 14:
                        officeVersion = "Outlook2010";
                        break;
                    case 15:
                        officeVersion = "Outlook2013";
                        break;
                }


                // The file version of the registered outlook.exe overrides the result of the
                // switch above whenever it is 14, 12 or 11; any other value, including 0 when no
                // path was found, keeps that result.
                int fileMajorVersion = GetMajorVersion(pathToOutlookExe);

                /* Outlook 2010 */
                if (fileMajorVersion == 14)
                {
                    officeVersion = "Outlook2010";
                }
                /* Outlook 2007 */
                else if (fileMajorVersion == 12)
                {
                    officeVersion = "Outlook2007";
                }
                /* Outlook 2003 */
                else if (fileMajorVersion == 11)
                {
                    officeVersion = "Outlook2003";
                }
            }
            catch (Exception)
            {
            }


            return officeVersion;
        }

        /// <summary>
        /// Retrieves Windows registry information on the location of the specified Office component
        /// </summary>
        /// <param name="_component">The Office component to search for</param>
        /// <returns>The path to the component.  If empty, no component was found</returns>
        private static String GetComponentPath(OfficeComponent _component)
        {
            String componentPath = String.Empty;
            String exeName = String.Empty;

            // Only Outlook sets an executable name; other components search the App Paths key
            // itself.
            if (_component == OfficeComponent.Outlook)
            {
                exeName = "outlook.exe";
            }

            // Check the HKCU registry entry first

            RegistryKey regKey = Registry.CurrentUser;
            try
            {
                // A missing key yields null rather than throwing; a missing default value makes
                // ToString throw, which the empty catch turns into "not found".
                regKey = regKey.OpenSubKey(RegKey + "\\" + exeName, false);

                if (regKey != null)
                    componentPath = regKey.GetValue(String.Empty).ToString();
            }
            catch { }

            // The HKCU key opened above is closed before HKLM is consulted.
            if (regKey != null)
                regKey.Close();
            regKey = Registry.LocalMachine;
            // HKLM is consulted only when HKCU gave no path, so a per-user registration wins over
            // the machine-wide one.
            if (String.IsNullOrEmpty(componentPath))
            {
                // Check HKLM registry entry
                try
                {
                    regKey = regKey.OpenSubKey(RegKey + "\\" + exeName, false);

                    if (regKey != null)
                        componentPath = regKey.GetValue(String.Empty).ToString();
                }
                catch { }
            }

            if (regKey != null)
                regKey.Close();

            return componentPath;
        }

        /// <summary>
        /// Gets the major version number of the specified file
        /// </summary>
        /// <param name="_path">Path to the file</param>
        /// <returns>The file's major version number if available, otherwise 0</returns>
        private static int GetMajorVersion(string _path)
        {
            int componentVersion = 0;

            // A missing or empty path skips the lookup and yields 0, which callers treat as
            // unknown.
            if (File.Exists(_path))
            {
                try
                {
                    FileVersionInfo version = FileVersionInfo.GetVersionInfo(_path);

                    componentVersion = version.FileMajorPart;
                }
                catch { }
            }

            return componentVersion;
        }

        /// <summary>
        /// Identify which office version is being used
        /// </summary>
        /// <returns>The major version number</returns>
        public static Int32 GetOfficeVersion()
        {
            RegistryKey key = null;
            Int32 office = 0;

            try
            {
                key = Registry.ClassesRoot.OpenSubKey(@"Outlook.Application\CurVer", false);
                if (key != null)
                {
                    string val = key.GetValue("").ToString();
                    key.Close();

                    // val like Outlook.Application.12
                    var ndx = val.LastIndexOf(".");
                    if (ndx >= 0)
                    {
                        // Keeps the text after the last dot, so "Outlook.Application.12" gives 12;
                        // a value with no dot leaves the result at 0.
                        val = val.Remove(0, ndx + 1);
                        office = Convert.ToInt32(val);
                    }
                }
            }
            catch (Exception)
            {
                // Guards against closing twice, since the key may already be closed when parsing
                // fails.
                if (key != null)
                {
                    key.Close();
                }
            }

            return office;
        }
    }
}
