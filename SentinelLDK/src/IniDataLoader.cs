using System;
using PluginInterface;
using SentinelLDK;

namespace Dongle
{
    /// <summary>
    /// Licence data of the Sentinel key as the plug-ins' AppINI. Without a key every call
    /// answers null / false, so licence-gated functions stay locked.
    /// </summary>
    public static class IniDataLoader
    {
        /// <summary>
        /// Return license data from the sentinel security dongle, null if no key answers.
        /// </summary>
        public static AppINI GetLicenseData()
        {
            SentinelDongleInfo info = new SentinelLoader().GetLicenseData();
            if (info == null)
            {
                return null;
            }

            AppINI ini = new AppINI();
            ini.Company = info.Name;
            ini.Address = info.Address;
            ini.City = info.City;
            ini.Country = info.Country;
            int value;
            if (int.TryParse(info.LicenseRefID, out value))
            {
                ini.ID = value;
            }
            if (int.TryParse(info.AuthorisationMark, out value))
            {
                ini.Authorization = value;
            }
            return ini;
        }

        /// <summary>
        /// True if the key plugged in now holds the given licence data.
        /// </summary>
        public static bool IsKeyValid(AppINI ini)
        {
            AppINI key = GetLicenseData();
            return ini != null && key != null
                && key.ID == ini.ID
                && key.Company == ini.Company
                && key.Authorization == ini.Authorization;
        }
    }
}
