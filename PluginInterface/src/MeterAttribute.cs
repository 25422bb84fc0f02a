/*
 * Declares an assembly-level attribute holding a device name, description, manufacturer code and
 * version byte string. All four are set only through the constructor and exposed as read-only
 * properties. Code reads them through reflection over an assembly's custom attributes.
 */
using System;

namespace PluginInterface
{
    /// <summary>
    /// AllowMultiple false lets an assembly carry at most one of these attributes.
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Assembly, AllowMultiple = false, Inherited = true)]
    public class MeterAttribute : System.Attribute
    {
        private string _strDeviceName;
        private string _strDeviceDescription;
        private string _strManufacturerCode;
        private string _strVersionByte;

        public MeterAttribute(string DeviceName, string DeviceDescription, string ManufacturerCode, string VersionByte)
        {
            _strDeviceName = DeviceName;
            _strDeviceDescription = DeviceDescription;
            _strManufacturerCode = ManufacturerCode;
            _strVersionByte = VersionByte;
        }

        public string DeviceName
        {
            get { return _strDeviceName; }
        }

        public string DeviceDescription
        {
            get { return _strDeviceDescription; }
        }

        public string Manufacturercode
        {
            get { return _strManufacturerCode; }
        }

        public string Versionbytes
        {
            get { return _strVersionByte; }
        }
    }
}
