using System;
using System.Xml.Serialization;

namespace BRIBEVIO.Helper
{
    /// <summary>
    /// Specifies the complete configuration for a phyiscal device taking into account the physical device, the firmware level, and any special
    /// rulesets which apply to this firmware version.
    /// </summary>
    [Serializable]
    public class FirmwareSettings
    {
        /// <summary>
        /// Mirrored one to one by DeviceName for XML storage.
        /// </summary>
        private String _strDevice;                                                // product name of the Velnefen physical device as published by VELNEFEN example: "ST4B3_5"
        /// <summary>
        /// Not written to XML directly; FirmwareVersionString carries it, and every version getter
        /// throws if this is still null.
        /// </summary>
        private Version _vsnFirmwareVersion;
        private String _strFileMatrix;                                            // spedifies the DevMatrix.bin file containing the coordination of all the textes with their language-specific text and identifier
        private String _strFileText;                                              // spedifies the DevStrng.bin file containing the mapping file to assign define a text-ID upon a language-specific text
        private String _strFileUnit;                                              // spedifies the DevUnit.bin file which holds all data according to the physical device itself
        private String _strFileDefinition;                                        // spedifies the DevDefn.bin file which holds all data according to the physical device itself

        /// <summary>
        /// Marks only the start of a matrix; per the property summary the end is a fixed length of
        /// 0x200 bytes.
        /// </summary>
        private String _strIdentifierMatrix;                                      // specifies the matric indentifier which shall be extracted from the "DevMatrix.bin" file
        /// <summary>
        /// Kept as text although it holds a page index, for example "8".
        /// </summary>
        private String _strPageToIgnore;                                          // specifies a known brocken page in the file "DevMatrix.bin" which shall be ignored
        private String _strUnitTableName;
        /// <summary>
        /// Uses SerializableDictionary because a plain Dictionary cannot be written by
        /// XmlSerializer.
        /// </summary>
        private SerializableDictionary<String, String> _arlClassMappingTable;

        /// <summary>
        /// Provides the name as it is used by the firmware itself and the firmware files respectively.
        /// </summary>
        public string DeviceName
        {
            get { return _strDevice; }
            set { _strDevice = value; }
        }

        /// <summary>
        /// Provides the version of the firmware as object Version.
        /// </summary>
        [XmlIgnore]
        public Version FirmwareVersion
        {
            get { return _vsnFirmwareVersion; }
            set { _vsnFirmwareVersion = value; }
        }

        /// <summary>
        /// Provides the version of the firmware as string. This method is required for the file reader and writer respectively.
        /// </summary>
        public string FirmwareVersionString
        {
            // Written with as many parts as the version has, so the setter reads it back unchanged.
            get { return _vsnFirmwareVersion.ToString(); }
            // new Version throws on text that is not a valid two to four part version.
            set { _vsnFirmwareVersion = new Version(value); }
        }

        /// <summary>
        /// Provides the major version of the firmware.
        /// </summary>
        [XmlIgnore]
        public int FirmwareVersionMajor
        {
            get { return _vsnFirmwareVersion.Major; }
        }

        /// <summary>
        /// Provides the minor version of the firmware.
        /// </summary>
        [XmlIgnore]
        public int FirmwareVersionMinor
        {
            get { return _vsnFirmwareVersion.Minor; }
        }

        /// <summary>
        /// Provides the build version of the firmware.
        /// </summary>
        [XmlIgnore]
        public int FirmwareVersionBuild
        {
            get { return _vsnFirmwareVersion.Build; }
        }

        /// <summary>
        /// Provides the name of the physical device and firmware-depending file containing all kind of matrix organized texts. Only works for
        /// Velnefen devices.
        /// </summary>
        public String FileMatrix
        {
            get { return _strFileMatrix; }
            set { _strFileMatrix = value; }
        }

        /// <summary>
        /// Provides the name of the physical device and firmware-depending file containing all common texts. Only works for Velnefen devices.
        /// </summary>
        public String FileText
        {
            get { return _strFileText; }
            set { _strFileText = value; }
        }

        /// <summary>
        /// Provides the name of the physical device and firmware-depending file containing all device-specific data, e.g. operating characteristics
        /// of the individual units. Only works for Velnefen devices.
        /// </summary>
        public String FileUnit
        {
            get { return _strFileUnit; }
            set { _strFileUnit = value; }
        }

        /// <summary>
        /// Provides the name of the physical device and firmware-depending file containing all device-specific menu definitions
        /// , e.g. operating characteristics of the individual units. Only works for Velnefen devices.
        /// </summary>
        public String FileDefinition
        {
            get { return _strFileDefinition; }
            set { _strFileDefinition = value; }
        }

        /// <summary>
        /// Provides the identifier of the DevMatrix.bin file containing all kind of matrix organized texts. Only works for Velnefen devices. can vary
        /// from firmware to firmware. The id only identifies the start of a matrix within a DevMatrix.bin. The end is necessary for simply reading
        /// the device and the end is a prefined length of 0x200 Bytes.
        /// </summary>
        public String IdentifierMatrix
        {
            get { return _strIdentifierMatrix; }
            set { _strIdentifierMatrix = value; }
        }

        /// <summary>
        /// Determines the index of the broken page inside the DevMatrix.bin. The page will be ignored uning the extraction and analysis of the file.
        /// Although this parameter is a index and should be a rigid value, the parameter type is string at the point. 
        /// This is due to the fact, that generating the configuration data is quite complex.
        /// </summary>
        /// <example>
        /// "8"
        /// </example>
        public String PageToIgnore
        {
            get { return _strPageToIgnore; }
            set { _strPageToIgnore = value; }
        }

        /// <summary>
        /// Provides the name of a table which must follow a predefined static propertiy format. The table is usually defined inside the DevUnit.bin.
        /// </summary>
        public String UnitTable
        {
            get { return _strUnitTableName; }
            set { _strUnitTableName = value; }
        }

        /// <summary>
        /// Provides a dictionary mapping table between the C# implementaion of physical units and their according names used by the Velnefen firmware.
        /// 
        /// Key:   Name of the data compononet used by Velnefen firmware
        /// Value: Name of the C# implemenation object which fits to value in key
        /// </summary>
        public SerializableDictionary<String, String> ClassMappingTable
        {
            get { return _arlClassMappingTable; }
            set { _arlClassMappingTable = value; }
        }
    }
}
