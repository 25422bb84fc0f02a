/*
 * Describes either a loaded plugin or a requested device: the DLL path and version, the type to
 * create, the manufacturer code and the semicolon-separated version bytes. Equals matches entries
 * by exact code and ordered byte list. The comparison operators rank by DLL version alone.
 * IsDeviceSupported does the looser matching used for lookups.
 */
using System;
using PluginInterface;

namespace DeviceDriver
{
    public class PluginInfo
    {
        public string DLLName { get; private set; }
        public Version DLLVersion { get; private set; }
        public string AssemblyName { get; private set; }
        public string TypeName { get; private set; }
        public string DeviceName { get; private set; }
        public string DeviceDescription { get; private set; }
        public string ManufacturerCode { get; private set; }
        public string[] VersionBytes { get; private set; }

        /// <summary>
        /// Builds a lookup key for a device, with empty DLL fields and version 0.0.
        /// </summary>
        public PluginInfo(string manufacturerCode, string versionByte) : this("", new Version(), "", "", "", "", manufacturerCode, versionByte)
        {
        }

        public PluginInfo(string dllName, Version dllVersion, string assemblyName, string typeName, string deviceName, string description, string manufacturerCode, string versionByte)
        {
            DLLName = dllName;
            DLLVersion = dllVersion;
            AssemblyName = assemblyName;
            TypeName = typeName;
            DeviceName = deviceName;
            DeviceDescription = description;
            ManufacturerCode = manufacturerCode;
            // Split always returns at least one element: "01;02" gives two, and an empty string
            // gives one empty entry. The do-while in Equals relies on this when it reads index 0.
            VersionBytes = versionByte.Split(';');
        }

        public override bool Equals(object obj)
        {
            PluginInfo pli = (PluginInfo)obj;
            bool equals = false;

            if (this.ManufacturerCode == pli.ManufacturerCode && this.VersionBytes.Length == pli.VersionBytes.Length)
            {
                int i = 0;
                do
                {
                    equals = this.VersionBytes[i].Equals(pli.VersionBytes[i]);
                    i++;
                }
                while (i < this.VersionBytes.Length && equals != false);
            }
            return equals;
        }

        public static bool operator >(PluginInfo first, PluginInfo second)
        {
            return (first.DLLVersion > second.DLLVersion);
        }

        public static bool operator <(PluginInfo first, PluginInfo second)
        {
            return (first.DLLVersion < second.DLLVersion);
        }
        /// <summary>
        /// The device code is upper-cased and compared with each comma-separated plugin code, which
        /// is also upper-cased. A plugin code without a comma is compared as stored. After a code
        /// match, any shared version byte is enough: codes "ABC,DEF" with bytes "01;02" support
        /// device "def" with byte "02".
        /// </summary>
        public bool IsDeviceSupported(PluginInfo device)
        {
            bool supported = false;
            bool manufacturerCodeMatches = false;
            string manufacturerCode = device?.ManufacturerCode.ToUpper();
            string pluginMFC_Codes = this.ManufacturerCode;

            if (!string.IsNullOrEmpty(manufacturerCode))
            {
                if (pluginMFC_Codes.Contains(","))
                {
                    foreach (string splitMFC_Code in pluginMFC_Codes.ToUpper().Split(new char[] { ',' }))
                    {
                        manufacturerCodeMatches = (!string.IsNullOrEmpty(splitMFC_Code) && splitMFC_Code.Equals(manufacturerCode));
                        if (manufacturerCodeMatches)
                            break;
                    }
                }
                else
                {
                    manufacturerCodeMatches = (!string.IsNullOrEmpty(pluginMFC_Codes) && pluginMFC_Codes.Equals(manufacturerCode));
                }
            }
            if (manufacturerCodeMatches)
            {
                for (int deviceIndex = 0; deviceIndex < device.VersionBytes.Length; deviceIndex++)
                {
                    for (int pluginIndex = 0; pluginIndex < this.VersionBytes.Length; pluginIndex++)
                    {
                        if (this.VersionBytes[pluginIndex].Equals(device.VersionBytes[deviceIndex]))
                        {
                            supported = true;
                        }
                    }
                }
            }
            return supported;
        }
    }
}
