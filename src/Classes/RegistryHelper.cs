/*
 * Reads values from the Windows registry. GetUninstallStrings scans the subkeys of a given key,
 * optionally filtered by a case-insensitive regular expression on the subkey name, and collects
 * the UninstallString of each subkey whose DisplayName matches a caller list.
 * RetrieveRegistryKeyStringValue reads a single value as lowercase text. Both open subkeys
 * read-only and dispose them after use.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace ZenteNor.Classes
{
    class RegistryHelper
    {
        /// <summary>
        /// Returns a map from DisplayName to UninstallString, which is empty when uninstallKeys is
        /// null. Matching upper-cases the DisplayName and compares it to displayNamesToSearchFor as
        /// given, so list entries must already be upper case. With wildcard set, a name also
        /// matches when it starts with any entry, e.g. "FOO TOOL 2" matches the entry "FOO TOOL".
        /// </summary>
        public static Dictionary<string, string> GetUninstallStrings(RegistryKey uninstallKeys, string keynameSearchPattern, List<string> displayNamesToSearchFor, bool wildcard)
        {
            Dictionary<string, string> _uninstallerPaths = new Dictionary<string, string>();
            if (uninstallKeys == null)
            {
                return _uninstallerPaths;
            }
            string[] subkeyNames = uninstallKeys.GetSubKeyNames();
            bool filterKeyName = false;

            //keynameSearchPattern not null and not empty triggers filter name
            if (!string.IsNullOrEmpty(keynameSearchPattern))
            {
                // A null or empty pattern disables name filtering, so every subkey is examined.
                filterKeyName = true;
            }

            // for each subkey retrieve the displayname and the uninstallstring
            for (int i = 0; i < subkeyNames.Length; i++)
            {
                if (filterKeyName)
                {
                    // Regex.Match finds the pattern anywhere in the name unless it is anchored, so
                    // "abc" also matches "xabcx".
                    var match = Regex.Match(subkeyNames[i], keynameSearchPattern, RegexOptions.IgnoreCase);
                    if (match.Success)
                    {
                        using (RegistryKey subKey = uninstallKeys.OpenSubKey(subkeyNames[i]))
                        if (subKey != null)
                        {
                            string displayName = (string)subKey.GetValue("DisplayName");
                            if (displayName != null)
                            {
                                // Find passes each list entry to StartsWith on the upper-cased
                                // name, so the wildcard means the display name begins with that
                                // entry.
                                if (displayNamesToSearchFor.Contains(displayName.ToUpper()) || ((wildcard) && (displayNamesToSearchFor.Find(displayName.ToUpper().StartsWith) != null)))
                                {
                                    string uninstallString = (string)subKey.GetValue("UninstallString");
                                    if (uninstallString != null)
                                    {
                                        GeneralFunctions.WriteToLogFile(
                                            string.Format("\r\nFound Uninstaller:\r\nRegkey={0}\r\nDisplayname={1}\r\nUninstallstring={2}",
                                            subkeyNames[i],
                                            displayName,
                                            uninstallString),
                                            true);
                                        // The first subkey with a given DisplayName wins; later
                                        // duplicates are logged but not stored.
                                        if (!_uninstallerPaths.ContainsKey(displayName))
                                        {
                                            _uninstallerPaths.Add(displayName, uninstallString);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Same matching as the filtered branch, applied to every subkey.
                    using (RegistryKey subKey = uninstallKeys.OpenSubKey(subkeyNames[i]))
                    if (subKey != null)
                    {
                        string displayName = (string)subKey.GetValue("DisplayName");
                        if (displayName != null)
                        {
                            if (displayNamesToSearchFor.Contains(displayName.ToUpper()) || ((wildcard) && (displayNamesToSearchFor.Find(displayName.ToUpper().StartsWith) != null)))
                            {
                                string uninstallString = (string)subKey.GetValue("UninstallString");
                                if (uninstallString != null)
                                {
                                    GeneralFunctions.WriteToLogFile(
                                        string.Format("\r\nFound Uninstaller:\r\nRegkey={0}\r\nDisplayname={1}\r\nUninstallstring={2}",
                                        subkeyNames[i],
                                        displayName,
                                        uninstallString),
                                        true);
                                    if (!_uninstallerPaths.ContainsKey(displayName))
                                    {
                                        _uninstallerPaths.Add(displayName, uninstallString);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return _uninstallerPaths;
        }

        /// <summary>
        /// Returns null if the subkey or the value is missing, otherwise the value's ToString
        /// result in lower case, so a DWORD 1 becomes "1". The value is read twice, once for the
        /// null check and once for the result.
        /// </summary>
        public static string RetrieveRegistryKeyStringValue(RegistryKey rootKey, string subKey, string valueToRetrieve)
        {
            using (RegistryKey key = rootKey.OpenSubKey(subKey, false))
            {
                if (key == null)
                {
                    return null;
                }
                if (key.GetValue(valueToRetrieve) == null)
                {
                    return null;
                }
                return key.GetValue(valueToRetrieve).ToString().ToLower();
            }
        }
    }
}
