using System;
using System.Collections.Generic;
using System.Text;

namespace SentinelLDK
{
    /// <summary>
    /// Turns the key's read/write memory, held as newline-separated key=value text, into a
    /// SentinelDongleInfo.
    /// </summary>
    public class SentinelLoader
    {
        /// <summary>
        /// Check if Dongle is available.
        /// </summary>
        /// <returns>True if dongle is available, otherwise false</returns>
        private bool CheckDongleAvailable()
        {
            // Logs in with feature 0 only to probe for a key, then logs straight out again.
            SentinelKeyControl ldkDevice = new SentinelKeyControl();
            if (ldkDevice.LoginToDongle(0))
            {
                ldkDevice.LogoutFromDongle();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Return value stored in memory as string.
        /// </summary>
        /// <returns>Data string stored in memory, null if it fails</returns>
        private string ReadDongleMemoryAsString()
        {
            string value = null;
            SentinelKeyControl ldkDevice = new SentinelKeyControl();
            // Memory is read under feature 12, in a separate session from the availability probe.
            if (ldkDevice.LoginToDongle(12))
            {
                int dongleFileSize = ldkDevice.GetFileSize();
                byte[] memory = ldkDevice.ReadMemory(dongleFileSize);
                // The whole file is decoded as ASCII, so any byte above 127 becomes '?'.
                value = System.Text.Encoding.ASCII.GetString(memory);

                //Trim value -> Get rid of blank space added on the right size
                value = value.TrimEnd('\0');

                // Logout runs only after a successful login, since hasp is only set by
                // LoginToDongle.
                ldkDevice.LogoutFromDongle();
            }
            return value;
        }

        /// <summary>
        /// Return license data from sentinel security dongle if ok, null otherwise
        /// </summary>
        /// <returns>License data</returns>
        public SentinelDongleInfo GetLicenseData()
        {
            // Stays null when no key answers or the memory read gets no login, so callers must
            // check for null.
            SentinelDongleInfo reply = null;
            if (CheckDongleAvailable())
            {
                string memory = ReadDongleMemoryAsString();
                if (memory != null)
                {
                    reply = new SentinelDongleInfo();
                    Dictionary<string, string> vals = new Dictionary<string, string>();
                    //Convert string to dictionary
                    string[] rows = memory.Split('\n');
                    foreach (string s in rows)
                    {
                        // The limit of 2 keeps any '=' inside the value, so "a=b=c" gives key "a"
                        // and value "b=c"; lines without '=' are skipped.
                        string[] keyValueStrings = s.Split(new char[] { '=' }, 2);
                        if (keyValueStrings.Length == 2)
                        {
                            // Trim also strips a trailing '\r', so lines ending in "\r\n" parse
                            // the same as "\n".
                            string key = keyValueStrings[0].Trim();
                            string value = keyValueStrings[1].Trim();
                            // A repeated key keeps its last value.
                            vals[key] = value;
                        }
                    }

                    // The indexer throws KeyNotFoundException if any of these seven keys is absent
                    // from memory.
                    reply.LicenseRefID = vals["LicenseRefID"];
                    reply.Name = vals["CompanyName"];
                    reply.Address = vals["CompanyAddress"];
                    reply.AuthorisationMark = vals["AuthorisationMark"];
                    reply.City = vals["CompanyCity"];
                    reply.Country = vals["CompanyCountry"];
                    string UnlockPassword = vals["UnlockPassword"];
                    // An empty UnlockPassword means no unlock key; a non-empty one must be valid
                    // Base64 or FromBase64String throws FormatException.
                    if (UnlockPassword != "")
                    {
                        byte[] unlockCipher = Convert.FromBase64String(UnlockPassword);
                        reply.UnlockKey = unlockCipher;
                    }
                    else
                    {
                        reply.UnlockKey = null;
                    }

                }
            }
            return reply;
        }
    }
}
