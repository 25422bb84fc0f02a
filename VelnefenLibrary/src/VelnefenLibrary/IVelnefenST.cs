using BaseLibrary;
using PageTypeDefinition;
using System;
using System.Collections.Generic;
using static VelnefenLibrary.MBus;
using BusLibrary;


namespace VelnefenLibrary
{
    // Callback signature for reporting progress or results.
    public delegate void Handler_ActionDone(string message);

    // Callback signature to provide category/info page information.
    public delegate void Handler_CategoryRead(Tuple<byte, string> category);

    // Callback signature for receiving set integer values.
    public delegate void Handler_SetInteger(int value);

    // Callback signature to deliver device information after reading.
    public delegate void Handler_DeviceInfoRead(uint serial, Version firmware, Version hardware, string scratchpad, byte primaryAddress, uint secondaryAddress);

    // Configuration Page IDs
    public enum EnumConfiguration
    {
        /// <summary>
        /// Scratchpad and Fluid are negative so they can never collide with a real matrix row
        /// index, which starts at Counter = 0.
        /// </summary>
        Scratchpad = -10,
        Fluid = -9,
        /// <summary>
        /// Values from Counter upward follow the order of the configuration rows; inserting or
        /// reordering members shifts every later row index.
        /// </summary>
        Counter = 0,
        Info = 1,
        Test = 2,
        Instant = 3,
        Time = 4,
        Stich = 5,
        Logger = 6,
        Inputs = 7,
        Outputs = 8,
        I_Out = 9,
        Units = 10,
        MBus = 11,
        Modbus = 12,
        N2Open = 13,
        BacNet = 14,
        WMBus = 15,
        LoRa = 16,
        Config = 17,
        System = 18
    };

    // Row/cell index definitions used by CellInfo and Matrix.
    public enum EnumCellInfo
    {
        /// <summary>
        /// These members index into CellInfo lookups rather than matrix rows, so their numeric
        /// values must stay stable for GetCellInfo.
        /// </summary>
        LastRow = 0,
        LastColumn = 1,
        SerialNumber = 2,
        CalibrationYear = 3,
        CalibrationIssuer = 4,
        HeatCarrier = 5,
        LoRa_Interval = 6,
        LoRa_Activation = 7,
        LoRa_RegionalSet = 8,
        LoRa_Power = 9,
        LoRa_DataSet = 10,
        LoRa_FrameMode = 11,
        LoRa_Flag = 12,
        LoRa_WAN = 13,
        LoRa_Firmware = 14,
        /// <summary>
        /// WMBus_Interval follows the LoRa block; new entries should be appended after it to keep
        /// existing indices unchanged.
        /// </summary>
        WMBus_Interval = 15
    };

    // LoRa telegram type selection.
    public enum EnumTelegramType
    {
        Standard,
        Service,
        Short
    };

    // Frame mode options for LoRa.
    public enum EnumFrameModeLoRa
    {
        Standard,
        Compact
    }

    // LoRa attributes.
    public enum EnumLora
    {
        AppEUI,
        AppKey,
        AppSKey,
        DevAddr,
        DevEUI,
        NwkSKey,
        ParamSet,
        Power,
        Version,
        WAN
    }

    // WM-Bus attributes.
    public enum EnumWMBus
    {
        InitialVector,
        Key,
        Power,
        Salt,
        Version
    }

    // Public interface for a VELNEFEN ST device as seen by the library/UI.
    public interface IVelnefenST
    {
        // Connection and address helpers
        BaseLibrary.Byte GetAddress();
        bool IsConnected();
        bool Connect();
        void Disconnect();

        // Device information and capabilities
        string DeviceName { get; }
        string Manufacturer { get; }
        /// <summary>
        /// versionBytes is lower-case unlike its neighbours; callers bind to this exact name.
        /// </summary>
        string[] versionBytes { get; }
        Dictionary<byte, String> DeviceTypes { get; }
        bool Offline { get; set; }
        BaseLibrary.Byte PrimaryAddress { get; }
        uint SecondaryAddress { get; }
        EnumConnectionType Addressing { get; }
        uint SerialNumber { get; }
        Version HardwareVersion { get; }
        Version SoftwareVersion { get; }
        BaseLibrary.Byte VersionByte { get; }
        BaseLibrary.Byte Medium { get; }
        string Scratchpad { get;  }
        bool HasLoRa { get; }
        bool HasWMBus { get; }
        CalibrationInfo Calibration { get; }
        List<Tuple<byte, string>> InfoPages { get; }
        /// <summary>
        /// Maps pages without a fixed matrix position, such as Scratchpad or Fluid, to the ids used
        /// to address them.
        /// </summary>
        Dictionary<EnumConfiguration, int> VirtualCell_IDs { get; }
        (byte, byte) FluidCoordinates { get; }
        CellInfo GetCellInfo(EnumCellInfo id);

        // UI helpers
        List<Tuple<byte, string>> GetCategories();
        byte GetColumnCount(byte row);
        byte GetMatrixRowCount();

        // Set interface
        void UseInterface(IBinaryConnection bus);

        // M-Bus telegram access
        bool ReadStandardTelegram(out byte[] answer);
        bool ReadShortTelegram(out byte[] answer);
        bool ReadServiceTelegram(out byte[] answer);

        // Access / level control
        bool ReadAccessLevel(out EnumLockLevel level);

        // Logger
        List<string> ExportLoggerRecords(int startIndex, int endIndex, string strSeparator, Handler_SetInteger signalLoggerIndex);
        bool SelectLoggerIndex(int index);

        // Info / device reading
        bool ReadDeviceInfo(Handler_DeviceInfoRead callback);

        bool ReadCalibrationInfo();
        /// <summary>
        /// With suppressReadError set, a failed read returns false without reporting the error
        /// through the usual path.
        /// </summary>
        bool ReadFluids(out string[] fluids, bool suppressReadError = false);

        // Generic read of raw cell
        bool ReadCell(byte row, byte column, out byte[] answer, string comment);

        // Page based cell operations
        bool ReadPage(byte row, byte column, out Page page, string comment);
        /// <summary>
        /// lastLine limits how many rows are scanned; the callback fires once per category as it is
        /// read.
        /// </summary>
        List<Tuple<byte, string>> ReadInfoPages(byte lastLine, Handler_CategoryRead callback);

        // Lock level management
        bool SetAccessLockLevel(EnumLockLevel targetLevel);
        bool SetAccessLevelUser();
        bool SetAccessLevelService();
        /// <summary>
        /// Program and Production take the current level because the step to the target depends on
        /// where the session starts.
        /// </summary>
        bool SetAccessLevelProgram(EnumLockLevel current);
        bool SetAccessLevelProduction(EnumLockLevel current);

        // Config operations
        bool SetOptionFluid(bool enabled, bool restoreAccessLevel);
        bool SetFluid(byte index);
        bool SetCalibration(byte period, String issuerID, bool restoreAccessLevel);

        // Raw write to a cell
        bool WriteCell(Page page);
    }

    // Internal interface for hardware features present only on VELNEFEN ST3.
    internal interface IVelnefenST3
    {
        // LoRa handling
        LoRaInfo LoRa { get; }
        bool ReadLoRa();
        bool ReadLoRa(EnumLora attribute);
        /// <summary>
        /// Raw parameter bytes are written as given; the attribute selects which LoRa field they
        /// target.
        /// </summary>
        bool WriteLoRa(EnumLora attribute, BaseLibrary.Byte[] parameter, bool restoreAccessLevel);

        // WM-Bus handling
        WMBusInfo WMBus { get; }
        bool ReadWMBus();
        bool ReadWMBus(EnumWMBus attribute);
        bool WriteWMBus(EnumWMBus attribute, BaseLibrary.Byte[] parameter, bool restoreAccessLevel);
    }
}
