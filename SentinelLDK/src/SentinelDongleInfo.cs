/*
 * Serializable plain data holder of six string fields that default to empty and a byte array that
 * defaults to null.
 */
using System;

namespace SentinelLDK
{
    [Serializable]
    public class SentinelDongleInfo
    {
        public string LicenseRefID = "";
        public string Name = "";
        public string Address = "";
        public string City = "";
        public string Country = "";
        public string AuthorisationMark = "";
        public byte[] UnlockKey = null;
    }
}
