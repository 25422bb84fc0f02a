/*
 * Describes two generations of one device family on top of the shared VelnefenST base. Each class
 * supplies its name, its device-type table and the matrix layout (categories, page virtual ids,
 * column and row counts) that callers use to address pages. VelnefenST2 makes that layout depend
 * on SoftwareVersion and switches to a larger 2.2 layout with WM-Bus and Lora pages, so the
 * version must be known before its layout methods are called. VelnefenST2 also reads and writes
 * LoRa and wireless M-Bus parameters with low-level telegrams: a command code from its table goes
 * through GetLowLevelTelegram and SendRequest, and the payload from MBus.GetPayload has its
 * leading byte stripped before it is stored in the LoRa or WMBus property. Writes switch the
 * device to service access level and can restore the previous level afterwards, and failures are
 * reported through LastErrorMessage and the LogError callback rather than exceptions, apart from
 * undefined enum values.
 */
using BaseLibrary;
using BusLibrary;
using static VelnefenLibrary.MBus;
using System;
using System.Reflection;
using System.Threading;
using Array = BaseLibrary.Array;
using Byte = BaseLibrary.Byte;
using System.Collections.Generic;

namespace VelnefenLibrary
{
    /// <summary>
    /// Unlike VelnefenST2, no method here looks at SoftwareVersion, so this layout is the same on
    /// every firmware, and the class has no LoRa or wireless M-Bus members.
    /// </summary>
    public class VelnefenST1 : VelnefenST, IVelnefenST
    {
        public static readonly string DEVICE_MODEL = "VelnefenST";
        public static readonly string MANUFACTURER = "AMT";
        /// <summary>
        /// The version bytes are hex text, while DEVICE_TYPES is keyed by byte values; this list
        /// holds every DEVICE_TYPES key except C3.
        /// </summary>
        public static readonly string[] VERSION_BYTES = { "C0", "C1", "C2", "C4", "C5", "C6", "C7", "C8", "C9" };

        /// <summary>
        /// Static and shared by all instances. DeviceTypes below hands out this same dictionary, so
        /// a change made through it is seen by every VelnefenST1.
        /// </summary>
        public static readonly Dictionary<byte, string> DEVICE_TYPES = new Dictionary<byte, string>()
        {
            { 0xC0, "Volume Calculator" },
            { 0xC1, "Mass Calculator" },
            { 0xC2, "Flow Calculator" },
            { 0xC3, "Solar" },
            { 0xC4, "Cold / BDE" },
            { 0xC5, "VALRITIX X50" },
            { 0xC6, "AMBILL 36 / 230" },
            { 0xC7, "Pay Scale (TGR)" },
            { 0xC8, "Volume Calculator (BDV)" },
            { 0xC9, "Double Pay Scale (DTF)" }
        };

        /// <summary>
        /// These overrides return the static fields, so every instance reports identical values and
        /// no per-device data is stored here.
        /// </summary>
        override public string DeviceName { get => DEVICE_MODEL; }
        override public string Manufacturer { get => MANUFACTURER; }
        /// <summary>
        /// The static array itself is returned, and its elements stay writable even though the
        /// field is readonly.
        /// </summary>
        override public string[] versionBytes { get => VERSION_BYTES; }
        override public Dictionary<byte, string> DeviceTypes { get => DEVICE_TYPES; }

        /// <summary>
        /// The coordinates are the same for both device generations.
        /// </summary>
        override public (byte, byte) FluidCoordinates => (15, 4);
        /// <summary>
        /// The parameterless form leaves all connection setup to the base constructor.
        /// </summary>
        public VelnefenST1() : base() { }

        /// <summary>
        /// Point-to-point form: passes 0 for both numeric address arguments.
        /// </summary>
        public VelnefenST1(IBinaryConnection communication)
            : base(communication, EnumConnectionType.PointToPoint, 0, 0)
        { }

        /// <summary>
        /// The caller picks the addressing mode and primary address, and the last base argument is
        /// fixed at 0.
        /// </summary>
        public VelnefenST1(IBinaryConnection communication, EnumConnectionType addressing, byte primaryAddress)
            : base(communication, addressing, primaryAddress, 0)
        { }

        /// <summary>
        /// Selects secondary addressing, passing 0 in the primary-address position and the given
        /// secondaryAddress last.
        /// </summary>
        public VelnefenST1(IBinaryConnection communication, uint secondaryAddress)
            : base(communication, EnumConnectionType.Secondary, 0, secondaryAddress)
        { }

        /// <summary>
        /// Always returns the default value, so no cell positions are known for this generation.
        /// </summary>
        override public CellInfo GetCellInfo(EnumCellInfo id)
        {
            // CellInfo is a reference type (VelnefenST2 assigns null to it), so this is null.
            // Callers must handle null here just as they do for VelnefenST2 on firmware below 2.2.
            var info = default(CellInfo);
            return info;
        }

        /// <summary>
        /// Category 2 has no entry, although GetInfoPagesVirtualId gives Test the id 2000.
        /// </summary>
        public override List<Tuple<byte, string>> GetCategories()
        {
            // A new list is built on each call, in ascending category number order, so a caller
            // may change it without affecting later calls.
            List<Tuple<byte, string>> categories = new List<Tuple<byte, string>>();
            categories.Add(new Tuple<byte, string>(0, "Counter"));
            categories.Add(new Tuple<byte, string>(1, "Info"));
            categories.Add(new Tuple<byte, string>(3, "Instant"));
            categories.Add(new Tuple<byte, string>(4, "Time"));
            categories.Add(new Tuple<byte, string>(5, "Stich"));
            categories.Add(new Tuple<byte, string>(6, "Logger"));
            categories.Add(new Tuple<byte, string>(7, "Inputs"));
            categories.Add(new Tuple<byte, string>(8, "Outputs"));
            categories.Add(new Tuple<byte, string>(9, "I-Out"));
            categories.Add(new Tuple<byte, string>(10, "Units"));
            categories.Add(new Tuple<byte, string>(11, "M-Bus"));
            categories.Add(new Tuple<byte, string>(12, "Modbus"));
            categories.Add(new Tuple<byte, string>(13, "N2-Open"));
            categories.Add(new Tuple<byte, string>(14, "BACnet"));
            categories.Add(new Tuple<byte, string>(15, "Config"));
            categories.Add(new Tuple<byte, string>(16, "System"));

            return categories;
        }

        /// <summary>
        /// Each page's virtual id is its category number times 1000.
        /// </summary>
        public override Dictionary<EnumConfiguration, int> GetInfoPagesVirtualId()
        {
            // Dictionary.Add throws on a duplicate key, so each EnumConfiguration value may appear
            // only once. A new dictionary is returned on each call.
            var vids = new Dictionary<EnumConfiguration, int>();

            vids.Add(EnumConfiguration.Counter, 0);
            vids.Add(EnumConfiguration.Info, 1000);
            vids.Add(EnumConfiguration.Test, 2000);
            vids.Add(EnumConfiguration.Instant, 3000);
            vids.Add(EnumConfiguration.Time, 4000);
            vids.Add(EnumConfiguration.Stich, 5000);
            vids.Add(EnumConfiguration.Logger, 6000);
            vids.Add(EnumConfiguration.Inputs, 7000);
            vids.Add(EnumConfiguration.Outputs, 8000);
            vids.Add(EnumConfiguration.I_Out, 9000);
            vids.Add(EnumConfiguration.Units, 10000);
            vids.Add(EnumConfiguration.MBus, 11000);
            vids.Add(EnumConfiguration.Modbus, 12000);
            vids.Add(EnumConfiguration.N2Open, 13000);
            vids.Add(EnumConfiguration.BacNet, 14000);
            vids.Add(EnumConfiguration.Config, 15000);
            vids.Add(EnumConfiguration.System, 16000);

            return vids;
        }

        /// <summary>
        /// Every row from 0 to 16 has 8 columns. Any other row returns 0.
        /// </summary>
        public override byte GetColumnCount(byte row)
        {
            // Because count starts at 0, rows 17 to 255 return 0 with no default branch. For
            // example, row 16 gives 8 and row 17 gives 0.
            byte count = 0;

            switch (row)
            {
                case 0:
                    count = 8;
                    break;

                case 1:
                    count = 8;
                    break;

                case 2:
                    count = 8;
                    break;

                case 3:
                    count = 8;
                    break;

                case 4:
                    count = 8;
                    break;

                case 5:
                    count = 8;
                    break;

                case 6:
                    count = 8;
                    break;

                case 7:
                    count = 8;
                    break;

                case 8:
                    count = 8;
                    break;

                case 9:
                    count = 8;
                    break;

                case 10:
                    count = 8;
                    break;

                case 11:
                    count = 8;
                    break;

                case 12:
                    count = 8;
                    break;

                case 13:
                    count = 8;
                    break;

                case 14:
                    count = 8;
                    break;

                case 15:
                    count = 8;
                    break;

                case 16:
                    count = 8;
                    break;
            }

            return count;
        }

        public override byte GetMatrixRowCount()
        {
            // Fixed at 16 whatever the firmware, whereas VelnefenST2 can report 18.
            return (byte)16;
        }
    }

    /// <summary>Connection handler for VelnefenST Version 2 generation devices</summary>
    public class VelnefenST2 : VelnefenST, IVelnefenST3
    {
        /// <summary>
        /// DEVICE_MODEL differs from VelnefenST1's value, so DeviceName tells the two generations
        /// apart.
        /// </summary>
        public static readonly string DEVICE_MODEL = "VelnefenST II";
        public static readonly string MANUFACTURER = "AMT";

        /// <summary>
        /// Same version list as VelnefenST1, but DEVICE_TYPES below gives several codes different
        /// names.
        /// </summary>
        public static readonly string[] VERSION_BYTES = { "C0", "C1", "C2", "C4", "C5", "C6", "C7", "C8", "C9" };

        /// <summary>This is the datasheet definition of the device types</summary>
        public static readonly Dictionary<byte, string> DEVICE_TYPES = new Dictionary<byte, string>()
        {
            { 0xc0, "Volume Calculator" },
            { 0xc1, "Mass Calculator" },
            { 0xc2, "Flow Calculator" },
            { 0xc3, "deprecated" },
            { 0xc4, "Energy Calculator (BDE)" },
            { 0xc5, "Volume Calculator" },
            { 0xc6, "Flow Calculator" },
            { 0xc7, "Pay Scale (TGR)" },
            { 0xc8, "Volume Calculator (BDV)" },
            { 0xc9, "Double Pay Scale (DTF)" }
        };
        /// <summary>
        /// Low-level command codes run from 0x20 to 0x37. Within each key or address pair, the read
        /// code is even and the write code is the next odd value, for example DevAddr read 0x26 and
        /// write 0x27.
        /// </summary>
        public static readonly Byte LowLevel_WMbusRead_Key = new Byte(0x20);
        public static readonly Byte LowLevel_WMbusWrite_Key = new Byte(0x21);
        public static readonly Byte LowLevel_WMbusRead_Salt = new Byte(0x22);
        public static readonly Byte LowLevel_WMbusWrite_Salt = new Byte(0x23);
        public static readonly Byte LowLevel_WMbusRead_CBC_IV = new Byte(0x24);
        public static readonly Byte LowLevel_WMbusWrite_CBC_IV = new Byte(0x25);
        public static readonly Byte LowLevel_LoRaRead_DevAddr = new Byte(0x26);
        public static readonly Byte LowLevel_LoRaWrite_DevAddr = new Byte(0x27);
        public static readonly Byte LowLevel_LoRaRead_NwkSKey = new Byte(0x28);
        public static readonly Byte LowLevel_LoRaWrite_NwkSKey = new Byte(0x29);
        public static readonly Byte LowLevel_LoRaRead_AppSKey = new Byte(0x2A);
        public static readonly Byte LowLevel_LoRaWrite_AppSKey = new Byte(0x2B);
        public static readonly Byte LowLevel_LoRaRead_DevEUI = new Byte(0x2C);
        public static readonly Byte LowLevel_LoRaWrite_DevEUI = new Byte(0x2D);
        public static readonly Byte LowLevel_LoRaRead_AppEUI = new Byte(0x2E);
        public static readonly Byte LowLevel_LoRaWrite_AppEUI = new Byte(0x2F);
        public static readonly Byte LowLevel_LoRaRead_AppKey = new Byte(0x30);
        public static readonly Byte LowLevel_LoRaWrite_AppKey = new Byte(0x31);
        /// <summary>
        /// From 0x32 on, each code is write-only with no read partner. The read methods match this
        /// by refusing Version, Power, WAN and ParamSet.
        /// </summary>
        public static readonly Byte LowLevel_WMbusWrite_Version = new Byte(0x32);
        public static readonly Byte LowLevel_LoRaWrite_Version = new Byte(0x33);
        public static readonly Byte LowLevel_LoRaWrite_WAN = new Byte(0x34);
        public static readonly Byte LowLevel_WMbusWrite_Power = new Byte(0x35);
        public static readonly Byte LowLevel_LoRaWrite_ParamSet = new Byte(0x36);
        public static readonly Byte LowLevel_LoRaWrite_Power = new Byte(0x37);

        /// <summary>
        /// As in VelnefenST1, these return the shared static fields.
        /// </summary>
        override public string DeviceName { get => DEVICE_MODEL; }
        override public string Manufacturer { get => MANUFACTURER; }
        override public string[] versionBytes { get => VERSION_BYTES; }
        override public Dictionary<byte, string> DeviceTypes { get => DEVICE_TYPES; }

        /// <summary>
        /// Not version dependent; the same pair is returned before and after the software version
        /// is known.
        /// </summary>
        override public (byte, byte) FluidCoordinates => (15, 4);
        /// <summary>
        /// LoRa and wireless M-Bus support is tied to firmware 2.x with minor version 2 or higher.
        /// A null SoftwareVersion reports false, so the version must be read before these flags
        /// mean anything.
        /// </summary>
        override public bool HasLoRa { get => null != SoftwareVersion ? 2 == SoftwareVersion.Major && 2 <= SoftwareVersion.Minor : false; }
        /// <summary>
        /// Uses the same condition as HasLoRa, so the two flags are always equal. Example: version
        /// 2.1 gives false, 2.2 and 2.9 give true, and 3.0 gives false because Major must be
        /// exactly 2.
        /// </summary>
        override public bool HasWMBus { get => null != SoftwareVersion ? 2 == SoftwareVersion.Major && 2 <= SoftwareVersion.Minor : false; }

        //! <summary>Available only when <see cref="HasLoRa"/> returns true.</summary>
        public LoRaInfo LoRa { get; private set; }
        //! <summary>Available only when <see cref="HasWMBus"/> returns true.</summary>
        public WMBusInfo WMBus { get; private set; }

        public override CellInfo GetCellInfo(EnumCellInfo id)
        {
            // Starting at null means that ids outside the switch, and every id on older or unknown
            // firmware, return null. Even on 2.2, only the five listed ids get a value.
            CellInfo info = null;
            // The same 2.2-or-later check gates the cell layout. Any other firmware, or a null
            // version, always yields null for every id.
            if (null != SoftwareVersion && 2 == SoftwareVersion.Major && 2 <= SoftwareVersion.Minor)
            {
                switch (id)
                {
                    case EnumCellInfo.LastRow:
                        // Each entry pins one cell by row and column together with a TypeId. All
                        // of these values are constants of the 2.2 layout.
                        info = new CellInfo(id) { Row = 18, Column = 0, TypeId = 49 };
                        break;
                    case EnumCellInfo.LastColumn:
                        info = new CellInfo(id) { Row = 6, Column = 22, TypeId = 54 };
                        break;
                    case EnumCellInfo.CalibrationYear:
                        info = new CellInfo(id) { Row = 4, Column = 9, TypeId = 56 };
                        break;
                    case EnumCellInfo.CalibrationIssuer:
                        info = new CellInfo(id) { Row = 4, Column = 10, TypeId = 49 };
                        break;
                    case EnumCellInfo.HeatCarrier:
                        info = new CellInfo(id) { Row = 17, Column = 2, TypeId = 66 };
                        break;
                }
            }
            return info;
        }

        public override List<Tuple<byte, string>> GetCategories()
        {
            // Built fresh on each call; the numbers for Config and System are chosen by the
            // firmware check below.
            List<Tuple<byte, string>> categories = new List<Tuple<byte, string>>();
            categories.Add(new Tuple<byte, string>(0, "Counter"));
            categories.Add(new Tuple<byte, string>(1, "Info"));
            categories.Add(new Tuple<byte, string>(3, "Instant"));
            categories.Add(new Tuple<byte, string>(4, "Time"));
            categories.Add(new Tuple<byte, string>(5, "Stich"));
            categories.Add(new Tuple<byte, string>(6, "Logger"));
            categories.Add(new Tuple<byte, string>(7, "Inputs"));
            categories.Add(new Tuple<byte, string>(8, "Outputs"));
            categories.Add(new Tuple<byte, string>(9, "I-Out"));
            categories.Add(new Tuple<byte, string>(10, "Units"));
            categories.Add(new Tuple<byte, string>(11, "M-Bus"));
            categories.Add(new Tuple<byte, string>(12, "Modbus"));
            categories.Add(new Tuple<byte, string>(13, "N2-Open"));
            categories.Add(new Tuple<byte, string>(14, "BACnet"));
            // On 2.2 firmware, WM-Bus and Lora take categories 15 and 16. Config and System move
            // from 15/16 to 17/18, so category numbers cannot be hard-coded across firmware
            // versions.
            if (null != SoftwareVersion && 2 == SoftwareVersion.Major && 2 <= SoftwareVersion.Minor)
            {
                // Example: on 2.2 the list has 18 entries (0, 1 and 3 to 18), and otherwise 16
                // entries (0, 1 and 3 to 16).
                categories.Add(new Tuple<byte, string>(15, "WM-Bus"));
                categories.Add(new Tuple<byte, string>(16, "Lora"));
                categories.Add(new Tuple<byte, string>(17, "Config"));
                categories.Add(new Tuple<byte, string>(18, "System"));
            }
            else
            {
                categories.Add(new Tuple<byte, string>(15, "Config"));
                categories.Add(new Tuple<byte, string>(16, "System"));
            }

            return categories;
        }

        override public Dictionary<EnumConfiguration, int> GetInfoPagesVirtualId()
        {
            // A new dictionary on each call. Add throws on a duplicate key, so each configuration
            // value is added exactly once in either branch.
            var vids = new Dictionary<EnumConfiguration, int>();

            vids.Add(EnumConfiguration.Counter, 0);
            vids.Add(EnumConfiguration.Info, 1000);
            vids.Add(EnumConfiguration.Test, 2000);
            vids.Add(EnumConfiguration.Instant, 3000);
            vids.Add(EnumConfiguration.Time, 4000);
            vids.Add(EnumConfiguration.Stich, 5000);
            vids.Add(EnumConfiguration.Logger, 6000);
            vids.Add(EnumConfiguration.Inputs, 7000);
            vids.Add(EnumConfiguration.Outputs, 8000);
            vids.Add(EnumConfiguration.I_Out, 9000);
            vids.Add(EnumConfiguration.Units, 10000);
            vids.Add(EnumConfiguration.MBus, 11000);
            vids.Add(EnumConfiguration.Modbus, 12000);
            vids.Add(EnumConfiguration.N2Open, 13000);
            vids.Add(EnumConfiguration.BacNet, 14000);
            // Virtual ids are spaced 1000 apart, one block per page. On 2.2 firmware, Config moves
            // from 15000 to 17000 and System from 16000 to 18000. This version check must stay
            // identical to the one in GetCategories so both tables agree.
            if (null != SoftwareVersion && 2 == SoftwareVersion.Major && 2 <= SoftwareVersion.Minor)
            {
                // Example: firmware 2.2 yields 19 entries with System at 18000. Firmware 2.1
                // yields 17 entries with no WMBus or LoRa key, so an indexer lookup of those keys
                // throws KeyNotFoundException.
                vids.Add(EnumConfiguration.WMBus, 15000);
                vids.Add(EnumConfiguration.LoRa, 16000);
                vids.Add(EnumConfiguration.Config, 17000);
                vids.Add(EnumConfiguration.System, 18000);
            }
            else
            {
                vids.Add(EnumConfiguration.Config, 15000);
                vids.Add(EnumConfiguration.System, 16000);
            }

            return vids;
        }

        /// <summary>
        /// Rows 0 to 18 have 8 columns each, covering the extra WM-Bus and Lora pages. Any other
        /// row returns 0.
        /// </summary>
        public override byte GetColumnCount(byte row)
        {
            // SoftwareVersion is not checked here, so rows 17 and 18 report 8 columns even when
            // GetMatrixRowCount reports 16. Example: row 18 gives 8 and row 19 gives 0.
            byte count = 0;

            switch (row)
            {
                case 0:
                    count = 8;
                    break;

                case 1:
                    count = 8;
                    break;

                case 2:
                    count = 8;
                    break;

                case 3:
                    count = 8;
                    break;

                case 4:
                    count = 8;
                    break;

                case 5:
                    count = 8;
                    break;

                case 6:
                    count = 8;
                    break;

                case 7:
                    count = 8;
                    break;

                case 8:
                    count = 8;
                    break;

                case 9:
                    count = 8;
                    break;

                case 10:
                    count = 8;
                    break;

                case 11:
                    count = 8;
                    break;

                case 12:
                    count = 8;
                    break;

                case 13:
                    count = 8;
                    break;

                case 14:
                    count = 8;
                    break;

                case 15:
                    count = 8;
                    break;

                case 16:
                    count = 8;
                    break;

                case 17:
                    count = 8;
                    break;

                case 18:
                    count = 8;
                    break;
            }

            return count;
        }

        public override byte GetMatrixRowCount()
        {
            // On LoRa-capable firmware, the matrix reports 18 rows instead of 16.
            return (byte)(HasLoRa ? 18 : 16);
        }

        /// <summary>
        /// The same four constructor forms as VelnefenST1, with the same base arguments.
        /// </summary>
        public VelnefenST2() : base() { }

        public VelnefenST2(IBinaryConnection communication)
            : base(communication, EnumConnectionType.PointToPoint, 0, 0)
        { }

        public VelnefenST2(IBinaryConnection communication, EnumConnectionType addressing, byte primaryAddress)
            : base(communication, addressing, primaryAddress, 0)
        { }

        public VelnefenST2(IBinaryConnection communication, uint secondaryAddress)
            : base(communication, EnumConnectionType.Secondary, 0, secondaryAddress)
        { }

        /// <summary>
        /// Reads all six LoRa attributes into a fresh LoRaInfo, so values from any earlier read are
        /// discarded. The &amp;&amp; chain stops at the first attribute that gets no answer, and
        /// later attributes are not requested.
        /// </summary>
        virtual public bool ReadLoRa()
        {
            // retValue starts true, so the first attribute read always runs.
            bool retValue = true;
            // LoRa is replaced before any request, so a failed run leaves a new, partly filled
            // LoRaInfo rather than the values from an earlier read.
            LoRa = new LoRaInfo();

            retValue = retValue && ReadLoRa(EnumLora.AppEUI);
            retValue = retValue && ReadLoRa(EnumLora.AppKey);
            retValue = retValue && ReadLoRa(EnumLora.AppSKey);
            retValue = retValue && ReadLoRa(EnumLora.DevAddr);
            retValue = retValue && ReadLoRa(EnumLora.DevEUI);
            retValue = retValue && ReadLoRa(EnumLora.NwkSKey);
            // True means all six requests returned a payload, not that each payload had the
            // expected length.
            return retValue;
        }

        /// <summary>
        /// Reads one LoRa attribute. Returns true whenever the device returns a payload, even if
        /// its length is wrong. In that case only LastErrorMessage is set and the LoRa field keeps
        /// its previous value.
        /// </summary>
        virtual public bool ReadLoRa(EnumLora attribute)
        {
            // 0 means no command was chosen; every code in the table is at least 0x20.
            byte lowLevelId = 0;
            Byte[] answer = null;
            // This label is handed to SendRequest to name the exchange.
            string responseName = String.Format("Read LoRa {0}", attribute);
            // Kept for the LogError call at the end of the method.
            MethodBase method = MethodBase.GetCurrentMethod();

            switch (attribute)
            {
                case EnumLora.AppEUI:
                    lowLevelId = (byte)LowLevel_LoRaRead_AppEUI;
                    break;

                case EnumLora.AppKey:
                    lowLevelId = (byte)LowLevel_LoRaRead_AppKey;
                    break;

                case EnumLora.AppSKey:
                    lowLevelId = (byte)LowLevel_LoRaRead_AppSKey;
                    break;

                case EnumLora.DevAddr:
                    lowLevelId = (byte)LowLevel_LoRaRead_DevAddr;
                    break;

                case EnumLora.DevEUI:
                    lowLevelId = (byte)LowLevel_LoRaRead_DevEUI;
                    break;

                case EnumLora.NwkSKey:
                    lowLevelId = (byte)LowLevel_LoRaRead_NwkSKey;
                    break;

                // These attributes have no read command. lowLevelId stays 0, nothing is sent, and
                // the method returns false.
                case EnumLora.ParamSet:
                case EnumLora.Power:
                case EnumLora.Version:
                case EnumLora.WAN:
                    // No exception is thrown here; only the message is set, and it is logged at
                    // the end.
                    LastErrorMessage = string.Format("There is no function to read {0}.", attribute);
                    break;
                default:
                    // Reached only for values outside the named members, such as an integer cast
                    // to EnumLora.
                    throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null);
            }

            // Every defined command code is nonzero, so a value of 0 here means the attribute has
            // no read command.
            if (0 < lowLevelId)
            {
                byte[] answerFrame;
                // Reads send no parameter bytes. The write methods pass the caller's bytes through
                // this same builder.
                byte[] telegram = GetLowLevelTelegram(GetAddress(), lowLevelId, null);
                if (SendRequest(telegram, out answerFrame, responseName))
                {
                    // The payload is taken only after a successful send; otherwise answer stays
                    // null.
                    answer = MBus.GetPayload(answerFrame);
                }
                else
                {
                    // Because answer is still null, the check just below replaces this message
                    // with the "No answer" message.
                    LastErrorMessage = String.Format("Failed to send telegram to read {0}", attribute);
                }
                if (null == answer)
                {
                    LastErrorMessage = String.Format("No answer received, trying to read {0}.", attribute);
                }
                else
                {
                    // Recreated only when missing, so single-attribute reads fill in an existing
                    // LoRaInfo rather than replacing it.
                    if (null == LoRa)
                    {
                        LoRa = new LoRaInfo();
                    }
                    // The inner switch has no default, because only the six readable attributes
                    // reach this point; the others left lowLevelId at 0.
                    int expectedBytes;
                    switch (attribute)
                    {
                        // The payload begins with one leading byte, followed by the value. An
                        // 8-byte EUI therefore arrives as 9 bytes, and the value is copied from
                        // offset 1.
                        case EnumLora.AppEUI:
                            // Example: a 9-byte payload yields the 8 bytes at offsets 1 to 8. A
                            // 10-byte payload keeps the old AppEUI and only sets the message.
                            expectedBytes = 8;
                            if (answer.Length == expectedBytes + 1)
                            {
                                // Array here is BaseLibrary.Array through the using alias, not
                                // System.Array. The later cases spell out the same class in full.
                                LoRa.AppEUI = Array.SubArray(answer, 1, expectedBytes);
                            }
                            else
                            {
                                LastErrorMessage = String.Format("Expected {0} bytes for LoRa {1}, but received {2} bytes.", expectedBytes, attribute, answer.Length);
                            }
                            break;

                        case EnumLora.AppKey:
                            // Keys are 16 bytes, so the expected payload is 17 bytes.
                            expectedBytes = 16;
                            if (answer.Length == expectedBytes + 1)
                            {
                                LoRa.AppKey = Array.SubArray(answer, 1, expectedBytes);
                            }
                            else
                            {
                                LastErrorMessage = String.Format("Expected {0} bytes for LoRa {1}, but received {2} bytes.", expectedBytes, attribute, answer.Length);
                            }
                            break;

                        case EnumLora.AppSKey:
                            expectedBytes = 16;
                            if (answer.Length == expectedBytes + 1)
                            {
                                LoRa.AppSKey = Array.SubArray(answer, 1, expectedBytes);
                            }
                            else
                            {
                                LastErrorMessage = String.Format("Expected {0} bytes for LoRa {1}, but received {2} bytes.", expectedBytes, attribute, answer.Length);
                            }
                            break;

                        case EnumLora.DevAddr:
                            // The device address is 4 bytes, so the expected payload is 5 bytes.
                            expectedBytes = 4;
                            if (answer.Length == expectedBytes + 1)
                            {
                                LoRa.DevAddr = Array.SubArray(answer, 1, expectedBytes);
                            }
                            else
                            {
                                LastErrorMessage = String.Format("Expected {0} bytes for LoRa {1}, but received {2} bytes.", expectedBytes, attribute, answer.Length);
                            }
                            break;

                        case EnumLora.DevEUI:
                            expectedBytes = 8;
                            if (answer.Length == expectedBytes + 1)
                            {
                                LoRa.DevEUI = BaseLibrary.Array.SubArray(answer, 1, expectedBytes);
                            }
                            else
                            {
                                LastErrorMessage = String.Format("Expected {0} bytes for LoRa {1}, but received {2} bytes.", expectedBytes, attribute, answer.Length);
                            }
                            break;

                        case EnumLora.NwkSKey:
                            expectedBytes = 16;
                            if (answer.Length == expectedBytes + 1)
                            {
                                LoRa.NwkSKey = BaseLibrary.Array.SubArray(answer, 1, expectedBytes);
                            }
                            else
                            {
                                LastErrorMessage = String.Format("Expected {0} bytes for LoRa {1}, but received {2} bytes.", expectedBytes, attribute, answer.Length);
                            }
                            break;
                    }
                }
            }

            // LastErrorMessage is only logged here, never cleared. A message left from an earlier
            // call is logged again whenever this point is reached.
            if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
            {
                LogError?.Invoke(LastErrorMessage, method, Thread.CurrentThread);
            }
            return null != answer;
        }

        /// <summary>
        /// Writes one LoRa attribute at service access level. With restoreAccessLevel, the current
        /// level is read first and set back afterwards. Returns true only if the device
        /// acknowledges with MBus.OK and, when requested, the old level was restored.
        /// </summary>
        virtual public bool WriteLoRa(EnumLora attribute, Byte[] parameter, bool restoreAccessLevel = true)
        {
            // Starts false, so attributes with no write command return false without contacting
            // the device.
            bool retValue = false;
            byte lowLevelId = 0;
            MethodBase method = MethodBase.GetCurrentMethod();

            switch (attribute)
            {
                case EnumLora.AppEUI:
                    lowLevelId = (byte)LowLevel_LoRaWrite_AppEUI;
                    break;

                case EnumLora.AppKey:
                    lowLevelId = (byte)LowLevel_LoRaWrite_AppKey;
                    break;

                case EnumLora.AppSKey:
                    lowLevelId = (byte)LowLevel_LoRaWrite_AppSKey;
                    break;

                case EnumLora.DevAddr:
                    lowLevelId = (byte)LowLevel_LoRaWrite_DevAddr;
                    break;

                case EnumLora.DevEUI:
                    lowLevelId = (byte)LowLevel_LoRaWrite_DevEUI;
                    break;

                case EnumLora.NwkSKey:
                    lowLevelId = (byte)LowLevel_LoRaWrite_NwkSKey;
                    break;

                case EnumLora.ParamSet:
                case EnumLora.Power:
                case EnumLora.Version:
                case EnumLora.WAN:
                    LastErrorMessage = string.Format("There is no function to write LoRa {0}.", attribute);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null);
            }

            if (0 < lowLevelId)
            {
                // ok starts true so that, without restoreAccessLevel, control goes straight to
                // SetAccessLevelService.
                bool ok = true;
                // Stays Invalid when restoreAccessLevel is false, and is then never used.
                PageTypeDefinition.EnumLockLevel currentLevel = PageTypeDefinition.EnumLockLevel.Invalid;
                if (restoreAccessLevel)
                {
                    // If the current level cannot be read, nothing is written. The restore step
                    // below still runs with whatever level this call produced.
                    ok = ReadAccessLevel(out currentLevel);
                }

                // The write commands are sent only after the service access level has been set.
                ok = ok && SetAccessLevelService();

                if (ok)
                {
                    // parameter is passed through as given. Its length is not checked here,
                    // whereas the read side checks the length of what comes back.
                    byte[] telegram = GetLowLevelTelegram(GetAddress(), lowLevelId, parameter);
                    string responseName = String.Format("Write LoRa {0}", attribute);
                    byte[] answerFrame;
                    // A failed send only sets ok to false and adds no message of its own.
                    if (SendRequest(telegram, out answerFrame, responseName))
                    {
                        Byte[] answer = MBus.GetPayload(answerFrame);
                        // A missing payload counts as a failure before the status byte is checked,
                        // so answer[0] is only read when a payload exists.
                        ok = null != answer;
                        if (ok)
                        {
                            // The first payload byte carries the device's status. Any value other
                            // than MBus.OK counts as a failed write.
                            ok = MBus.OK == answer[0];
                        }
                    }
                    else
                    {
                        ok = false;
                    }
                }
                // Restore runs even when the write or the level change failed, so the device is
                // not left at service level after an error.
                if (restoreAccessLevel)
                {
                    // The restore uses the level from ReadAccessLevel. When restoreAccessLevel is
                    // false, the device stays at service level after the write.
                    if (!SetAccessLockLevel(currentLevel))
                    {
                        if (ok)
                        {
                            LastErrorMessage = string.Format("Set LoRa {0}, but the previous access level could not be restored.", attribute);
                        }
                        else
                        {
                            LastErrorMessage = string.Format("Failed to read LoRa {0}, just as the previous access level was not restored.", attribute);
                        }
                        // A failed restore turns the whole call into a failure, even if the value
                        // itself was written.
                        ok = false;
                    }
                }
                // Example: if the write is acknowledged but the restore fails, the result is false
                // with the "could not be restored" message. If the write is refused but the
                // restore succeeds, the result is false with no new message.
                retValue = ok;
            }

            // Logging follows the same rule as the reads, so a message left over from an earlier
            // call can be logged again here.
            if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
            {
                LogError?.Invoke(LastErrorMessage, method, Thread.CurrentThread);
            }
            return retValue;
        }

        /// <summary>
        /// Reads the initial vector, key and salt into a fresh WMBusInfo. The read stops at the
        /// first attribute that gets no answer.
        /// </summary>
        virtual public bool ReadWMBus()
        {
            bool retValue = true;
            // A fresh WMBusInfo, as in ReadLoRa. The read order is vector, key, salt, which
            // differs from the code table, where the key comes first.
            WMBus = new WMBusInfo();
            retValue = retValue && ReadWMBus(EnumWMBus.InitialVector);
            retValue = retValue && ReadWMBus(EnumWMBus.Key);
            retValue = retValue && ReadWMBus(EnumWMBus.Salt);
            // True means each of the three requests returned a payload, whatever its length.
            return retValue;
        }

        /// <summary>
        /// Works like the single-attribute LoRa read. Every wireless M-Bus value is 16 bytes behind
        /// one leading byte, so the expected payload is 17 bytes. The method returns true for any
        /// payload, whatever its length.
        /// </summary>
        virtual public bool ReadWMBus(EnumWMBus attribute)
        {
            byte lowLevelId = 0;
            Byte[] answer = null;
            // A label handed to SendRequest for this exchange.
            string responseName = String.Format("Read WMBus {0}", attribute);
            MethodBase method = MethodBase.GetCurrentMethod();

            switch (attribute)
            {
                case EnumWMBus.InitialVector:
                    lowLevelId = (byte)LowLevel_WMbusRead_CBC_IV;
                    break;

                case EnumWMBus.Key:
                    lowLevelId = (byte)LowLevel_WMbusRead_Key;
                    break;

                case EnumWMBus.Salt:
                    lowLevelId = (byte)LowLevel_WMbusRead_Salt;
                    break;

                // Power and Version have only write codes, so no read command exists for them
                // here.
                case EnumWMBus.Power:
                case EnumWMBus.Version:
                    LastErrorMessage = string.Format("There is no function to read {0}.", attribute);
                    break;
                default:
                    // Undefined enum values throw, as in ReadLoRa.
                    throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null);
            }

            if (0 < lowLevelId)
            {
                byte[] answerFrame;
                byte[] telegram = GetLowLevelTelegram(GetAddress(), lowLevelId, null);
                // A failed send leaves answer null, but unlike ReadLoRa no message is set.
                if (SendRequest(telegram, out answerFrame, responseName))
                {
                    answer = MBus.GetPayload(answerFrame);
                }
                // With no payload, nothing is recorded here, so the log step below fires only if a
                // message is already present from earlier.
                if (null != answer)
                {
                    // Created only when missing, so a single-attribute read fills in an existing
                    // WMBusInfo.
                    if (null == WMBus)
                    {
                        WMBus = new WMBusInfo();
                    }
                    int expectedBytes;
                    switch (attribute)
                    {
                        case EnumWMBus.InitialVector:
                            expectedBytes = 16;
                            if (answer.Length == expectedBytes + 1)
                            {
                                // Example: a 17-byte payload yields bytes 1 to 16 as the vector. A
                                // 16-byte payload leaves the vector unchanged and only sets the
                                // message.
                                WMBus.InitialVector = Array.SubArray(answer, 1, expectedBytes);
                            }
                            else
                            {
                                LastErrorMessage = String.Format("Expected {0} bytes for WMBus {1}, but received {2} bytes.", expectedBytes, attribute, answer.Length);
                            }
                            break;

                        case EnumWMBus.Key:
                            expectedBytes = 16;
                            if (answer.Length == expectedBytes + 1)
                            {
                                WMBus.Key = Array.SubArray(answer, 1, expectedBytes);
                            }
                            else
                            {
                                LastErrorMessage = String.Format("Expected {0} bytes for WMBus {1}, but received {2} bytes.", expectedBytes, attribute, answer.Length);
                            }
                            break;

                        case EnumWMBus.Salt:
                            expectedBytes = 16;
                            if (answer.Length == expectedBytes + 1)
                            {
                                WMBus.Salt = Array.SubArray(answer, 1, expectedBytes);
                            }
                            else
                            {
                                LastErrorMessage = String.Format("Expected {0} bytes for WMBus {1}, but received {2} bytes.", expectedBytes, attribute, answer.Length);
                            }
                            break;
                    }
                }
            }

            if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
            {
                LogError?.Invoke(LastErrorMessage, method, Thread.CurrentThread);
            }
            // Returns whether a payload arrived, regardless of its length.
            return null != answer;
        }

        /// <summary>
        /// Same sequence as WriteLoRa: read the current level, switch to service level, send, check
        /// the first payload byte against MBus.OK, then restore the previous level.
        /// </summary>
        virtual public bool WriteWMBus(EnumWMBus attribute, Byte[] parameter, bool restoreAccessLevel = true)
        {
            // Starts false, so Power and Version return false without any telegram being sent.
            bool retValue = false;
            byte lowLevelId = 0;
            MethodBase method = MethodBase.GetCurrentMethod();

            switch (attribute)
            {
                case EnumWMBus.InitialVector:
                    lowLevelId = (byte)LowLevel_WMbusWrite_CBC_IV;
                    break;

                case EnumWMBus.Key:
                    lowLevelId = (byte)LowLevel_WMbusWrite_Key;
                    break;

                case EnumWMBus.Salt:
                    lowLevelId = (byte)LowLevel_WMbusWrite_Salt;
                    break;

                // No write command is sent for these attributes, and the method returns false.
                case EnumWMBus.Power:
                case EnumWMBus.Version:
                    LastErrorMessage = string.Format("There is no function to write WMBus {0}.", attribute);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(attribute), attribute, null);
            }

            if (0 < lowLevelId)
            {
                bool ok = true;
                PageTypeDefinition.EnumLockLevel currentLevel = PageTypeDefinition.EnumLockLevel.Invalid;
                if (restoreAccessLevel)
                {
                    // As in WriteLoRa, a failed level read skips both the service switch and the
                    // write, but the restore below still runs.
                    ok = ReadAccessLevel(out currentLevel);
                }

                ok = ok && SetAccessLevelService();

                if (ok)
                {
                    // The parameter bytes go into the telegram unchecked, with no length test
                    // against the 16 bytes the read side expects.
                    byte[] telegram = GetLowLevelTelegram(GetAddress(), lowLevelId, parameter);
                    string responseName = String.Format("Write WMBus {0}", attribute);
                    byte[] answerFrame;
                    if (SendRequest(telegram, out answerFrame, responseName))
                    {
                        Byte[] answer = MBus.GetPayload(answerFrame);
                        ok = answer  != null;
                        if (ok)
                        {
                            // The first payload byte must equal MBus.OK, as in WriteLoRa.
                            ok = MBus.OK == answer[0];
                        }
                    }
                    else
                    {
                        ok = false;
                    }
                }
                if (restoreAccessLevel)
                {
                    if (!SetAccessLockLevel(currentLevel))
                    {
                        if (ok)
                        {
                            LastErrorMessage = string.Format("Set WMBus {0}, but the previous access level could not be restored.", attribute);
                        }
                        else
                        {
                            LastErrorMessage = string.Format("Failed to read WMBus {0}, just as the previous access level was not restored.", attribute);
                        }
                        // A failed restore makes the whole call fail, even after a successful
                        // write.
                        ok = false;
                    }
                }
                retValue = ok;
            }

            if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
            {
                LogError?.Invoke(LastErrorMessage, method, Thread.CurrentThread);
            }
            // True only for an acknowledged write and, when requested, a successfully restored
            // access level.
            return retValue;
        }
    }
}
