/*
 * Drives an M-Bus meter: an abstract device base builds standard and low-level telegrams, sends
 * them through an IBinaryConnection, and decodes the answer frames into serial number, firmware
 * and hardware versions, scratchpad text, calibration data and matrix cells. Instance sends go
 * through SendCommand, which expects the bare acknowledge, or SendRequest, which reads a whole
 * answer. Both register a Command in CommandList and WaitingForAnswer before sending, then record
 * the response or error and advance CommandIndex. While Offline, commands are only queued and
 * report success, and ExecuteCommands later sends everything after CommandIndex. Derived classes
 * supply the matrix layout through GetCellInfo, GetCategories, FluidCoordinates and similar
 * overrides, and ReadDeviceInfo must fill the header fields before SelectDevice can address the
 * meter by secondary address.
 */
using Dradatia.MBusParser.Engine;
using BaseLibrary;
using BusLibrary;
using SentinelLDK;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms.VisualStyles;
using System.Xml.Schema;
using System.Xml.Serialization;
using Byte = BaseLibrary.Byte;

namespace VelnefenLibrary
{
	#region VelnefenST helper class

	/// <summary>
	/// Base for a concrete device type. The static part builds and parses telegrams without any
	/// connection, and the instance part holds the connection, the command log and the device data
	/// read from the header and from matrix cells. Being abstract, it is only created through
	/// derived classes that fill the virtual switch points.
	/// </summary>
	public abstract class VelnefenST
	{
		#region Static members

		/// <summary>Representation of 0x00.</summary>
		public static readonly Byte Null = new Byte(0);

		/// <summary>Representation of 0x3B.</summary>
		public static readonly Byte DataSeparator = new Byte(';');

		/// <summary>Representation of 0x0F.</summary>
		public static readonly Byte LowLevelTelegram = new Byte(0x0F);

		/// <summary>Representation of 0x02.</summary>
		public static readonly Byte LowLevel_Read = new Byte(0x02);

		/// <summary>Representation of 0x03.</summary>
		public static readonly Byte LowLevel_Write = new Byte(0x03);

		/// <summary>Representation of 0x05.</summary>
		public static readonly Byte LowLevel_SetPulsSimulation = new Byte(0x05);

		/// <summary>Representation of 0x06.</summary>
		public static readonly Byte LowLevel_CounterReset = new Byte(0x06);

		/// <summary>Representation of 0x07.</summary>
		public static readonly Byte LowLevel_SetDisplayMask = new Byte(0x07);

		/// <summary>Representation of 0x08.</summary>
		public static readonly Byte LowLevel_ClearPeekValues = new Byte(0x08);

		/// <summary>Representation of 0x09.</summary>
		public static readonly Byte LowLevel_AllKeysPressed = new Byte(0x09);

		/// <summary>Representation of 0x0A.</summary>
		public static readonly Byte LowLevel_GoStandby = new Byte(0x0A);

		/// <summary>Representation of 0x0B.</summary>
		public static readonly Byte LowLevel_SetLockLevel = new Byte(0x0B);

		/// <summary>Representation of 0x0C.</summary>
		public static readonly Byte LowLevel_TestADC = new Byte(0x0C);

		/// <summary>Representation of 0x0D.</summary>
		public static readonly Byte LowLevel_CalibrateADC = new Byte(0x0D);

		/// <summary>Representation of 0x0E.</summary>
		public static readonly Byte LowLevel_SetDisplayCell = new Byte(0x0E);

		/// <summary>Representation of 0x0F.</summary>
		public static readonly Byte LowLevel_SetDisplayDefault = new Byte(0x0F);

		/// <summary>Representation of 0x10.</summary>
		public static readonly Byte LowLevel_EnergyTest = new Byte(0x10);

		/// <summary>Representation of 0x11.</summary>
		public static readonly Byte LowLevel_ReadAP_UID = new Byte(0x11);

		/// <summary>Representation of 0x12.</summary>
		public static readonly Byte LowLevel_EnableBluetooth = new Byte(0x12);

		/// <summary>Representation of 0x13.</summary>
		public static readonly Byte LowLevel_TestEEPROM = new Byte(0x13);

		/// <summary>Representation of 0x14.</summary>
		public static readonly Byte LowLevel_SetOptionFluid = new Byte(0x14);

		/// <summary>Representation of 0x15.</summary>
		public static readonly Byte LowLevel_SetDeltaTMin = new Byte(0x15);

		/// <summary>Representation of 0x17.</summary>
		public static readonly Byte LowLevel_SetDefaultValues = new Byte(0x17);

		/// <summary>Representation of 0x18.</summary>
		public static readonly Byte LowLevel_SetCalibration = new Byte(0x18);

		/// <summary>Representation of 0x19.</summary>
		public static readonly Byte LowLevel_SetSensorLock = new Byte(0x19);

		/// <summary>Representation of 0x1A.</summary>
		public static readonly Byte LowLevel_BlinkingAlarmLED = new Byte(0x1A);

		/// <summary>Representation of 0x1B.</summary>
		public static readonly Byte LowLevel_DoAutopulse = new Byte(0x1B);

		/// <summary>Representation of 0x1C.</summary>
		public static readonly Byte LowLevel_TestPulseInput = new Byte(0x1C);

		/// <summary>Representation of 0x1D.</summary>
		public static readonly Byte LowLevel_GoPowerMode = new Byte(0x1D);

		/// <summary>Representation of 0x1E.</summary>
		public static readonly Byte LowLevel_SimulateTHot = new Byte(0x1E);

		/// <summary>Representation of 0x1F.</summary>
		public static readonly Byte LowLevel_SimulateTCold = new Byte(0x1F);

		/// <summary>Representation of 0x20.</summary>
		public static readonly Byte LowLevel_ReadWMBusKey = new Byte(0x20);

		/// <summary>Representation of 0x21.</summary>
		public static readonly Byte LowLevel_WriteWMBusKey = new Byte(0x21);

		/// <summary>Representation of 0x22.</summary>
		public static readonly Byte LowLevel_ReadWMBusSalt = new Byte(0x22);

		/// <summary>Representation of 0x23.</summary>
		public static readonly Byte LowLevel_WriteWMBusSalt = new Byte(0x23);

		/// <summary>Representation of 0x24.</summary>
		public static readonly Byte LowLevel_ReadWMBUSivCBC = new Byte(0x24);

		/// <summary>Representation of 0x25.</summary>
		public static readonly Byte LowLevel_WriteWMBUSivCBC = new Byte(0x25);

		/// <summary>Representation of 0x26.</summary>
		public static readonly Byte LowLevel_ReadLoRaDevAddr = new Byte(0x26);

		/// <summary>Representation of 0x27.</summary>
		public static readonly Byte LowLevel_WriteLoRaDevAddr = new Byte(0x27);

		/// <summary>Representation of 0x28.</summary>
		public static readonly Byte LowLevel_ReadLoRaNwkSKey = new Byte(0x28);

		/// <summary>Representation of 0x29.</summary>
		public static readonly Byte LowLevel_WriteLoRaNwkSKey = new Byte(0x29);

		/// <summary>Representation of 0x2A.</summary>
		public static readonly Byte LowLevel_ReadLoRaAppSKey = new Byte(0x2A);

		/// <summary>Representation of 0x2B.</summary>
		public static readonly Byte LowLevel_WriteLoRaAppSKey = new Byte(0x2B);

		/// <summary>Representation of 0x2C.</summary>
		public static readonly Byte LowLevel_ReadLoRaDevEUI = new Byte(0x2C);

		/// <summary>Representation of 0x2D.</summary>
		public static readonly Byte LowLevel_WriteLoRaDevEUI = new Byte(0x2D);

		/// <summary>Representation of 0x2E.</summary>
		public static readonly Byte LowLevel_ReadLoRaAppEUI = new Byte(0x2E);

		/// <summary>Representation of 0x2F.</summary>
		public static readonly Byte LowLevel_WriteLoRaAppEUI = new Byte(0x2F);

		/// <summary>Representation of 0x30.</summary>
		public static readonly Byte LowLevel_ReadLoRaAppKey = new Byte(0x30);

		/// <summary>Representation of 0x31.</summary>
		public static readonly Byte LowLevel_WriteLoRaAppKey = new Byte(0x31);

		/// <summary>Representation of 0x32.</summary>
		public static readonly Byte LowLevel_WriteWMBusFwVersion = new Byte(0x32);

		/// <summary>Representation of 0x33.</summary>
		public static readonly Byte LowLevel_WriteLoRaFwVersion = new Byte(0x33);

		/// <summary>Representation of 0x34.</summary>
		public static readonly Byte LowLevel_WriteLoRaWANVersion = new Byte(0x34);

		/// <summary>Representation of 0x35.</summary>
		public static readonly Byte LowLevel_WriteWMBusPower = new Byte(0x35);

		/// <summary>Representation of 0x36.</summary>
		public static readonly Byte LowLevel_WriteLoRaParamSet = new Byte(0x36);

		/// <summary>Representation of 0x37.</summary>
		public static readonly Byte LowLevel_WriteLoRaPower = new Byte(0x37);

		/// <summary>Representation of 0x43.</summary>
		public static readonly Byte LowLevel_CustomGlycol = new Byte(0x43);

		/// <summary>Representation of 0x49.</summary>
		public static readonly Byte LowLevel_ReadRWUID = new Byte(0x49);

		/// <summary>Representation of default LoRaWAN app keys in little endian byte order.</summary>
		public static readonly byte[] LoRa_DefaultAppKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		/// <summary>Representation of default LoRaWAN nwk session keys in little endian byte order.</summary>
		public static readonly byte[] LoRa_DefaultNwkSKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		/// <summary>Representation of default LoRaWAN app session keys in little endian byte order.</summary>
		public static readonly byte[] LoRa_DefaultAppSKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		#endregion Static members

		#region Command class declaration

		/// <summary>
		/// One logged telegram exchange: the request bytes, then either the raw response or an
		/// error text once the exchange ends. A command whose Response and Error are both null has
		/// not been answered yet.
		/// </summary>
		public class Command
		{
			/// <summary>
			/// Shared by every Command of every device instance, so indices are unique across the
			/// process and the first command created gets 0.
			/// </summary>
			static int INDEX = 0; // To identify every command request by an own numeric token.

			/// <summary>
			/// Key used by WaitingForAnswer and AddResponse; it differs from the position in
			/// CommandList as soon as more than one device instance has created commands.
			/// </summary>
			public int Index { get; private set; }
			/// <summary>
			/// The full telegram as built by the caller, kept by reference; ExecuteCommands sends
			/// this same array for queued commands.
			/// </summary>
			public byte[] Request = null; // requested command
			/// <summary>
			/// For SendCommand this is the acknowledge bytes it expected, for SendRequest and
			/// ExecuteCommands the raw answer as read.
			/// </summary>
			public byte[] Response = null; // command response
			public int WaitBeforeNextCommand = 0; // this data is used while sending commands to wait before send next command.
			public int WaitBeforeReadingAnswer = 0; // this data is used while sending commands to wait before start reading the answer.
			public string Comment = null;
			/// <summary>
			/// Failure text stored by the string overload of AddResponse in place of a response.
			/// </summary>
			public string Error = null;
      
			/// <summary>
			/// Builds a command without a comment; array assignment in C# keeps the caller's
			/// request array, no copy is made.
			/// </summary>
			public Command(byte[] telegram) : this(telegram, null){ }
			public Command( byte[] telegram, string comment)
			{
				Request = telegram;
				WaitBeforeNextCommand = 0;
				WaitBeforeReadingAnswer = 0;
				Comment = comment;
				// Post-increment: the command takes the current counter value and the counter
				// moves on.
				Index = INDEX++;
      }
		}
		#endregion Command class declaration

		#region Delegate declarations

		/// <summary>
		/// Callback type for OnCommandListChanged, which receives the number of commands still
		/// waiting for an answer.
		/// </summary>
		public delegate void DelegateIntParameter(int value);

		/// <summary>
		/// Raised by AddCommand, both AddResponse overloads and DisposeRequests with
		/// WaitingForAnswer.Count after each change, e.g. 1 after queueing a command and 0 once it
		/// is answered.
		/// </summary>
		public DelegateIntParameter OnCommandListChanged { get; set; }
		/// <summary>
		/// All logging channels are optional; every call site uses ?.Invoke, so leaving one null
		/// only mutes that channel.
		/// </summary>
		public LogDelegates.Information LogInfo { get; set; }
		public LogDelegates.Text LogMethod { get; set; }
		public LogDelegates.Error LogError { get; set; }
		public LogDelegates.Exception LogException { get; set; }
		public LogDelegates.Binary LogBinary { get; set; }
		public LogDelegates.Text LogVerbose { get; set; }

		public delegate void DelegateLogMBus(byte[] data, string context);
		/// <summary>
		/// Private delegate field that backs both properties below.
		/// </summary>
		event DelegateLogMBus LogMBusEventHandler;
		/// <summary>
		/// LogMBusRequestEvent and LogMBusResponseEvent read and write the same delegate, so
		/// assigning one replaces the other and SetFluid's request and response logs reach the same
		/// handler.
		/// </summary>
		public DelegateLogMBus LogMBusRequestEvent { get => LogMBusEventHandler; set => LogMBusEventHandler = value; }
		public DelegateLogMBus LogMBusResponseEvent { get => LogMBusEventHandler; set => LogMBusEventHandler = value; }

		#endregion Delegate declarations

		#region Public members

		/// <summary>
		/// The base getter has no body to fill it, so it is null unless a derived class overrides
		/// it.
		/// </summary>
		public virtual string DeviceName { get; }
		/// <summary>
		/// Filled by ReadDeviceInfo from header bytes 11 and 12; SelectDevice requires it to be
		/// exactly three characters long.
		/// </summary>
		public virtual string Manufacturer { get; private set; }
		public virtual string[] versionBytes { get; }

		/// <summary>
		/// Maps a version byte to a type name; SelectDevice looks it up for its log line.
		/// </summary>
		public virtual Dictionary<byte, string> DeviceTypes { get; }

		/// <summary>
		/// When true, SendCommand and SendRequest only queue the telegram and report success
		/// without touching Connection; Connect clears it and Disconnect sets it.
		/// </summary>
		public bool Offline { get; set; }

		/// <summary>
		/// Target when Addressing is Primary; ReadDeviceInfo and ExtractHeaderInfo overwrite it
		/// with header byte 5 of the answer.
		/// </summary>
		public Byte PrimaryAddress { get; set; }
		/// <summary>
		/// Decimal value of the four BCD header bytes 7 to 10; SelectDevice uses it when no address
		/// is passed.
		/// </summary>
		public UInt32 SecondaryAddress { get; set; }
		/// <summary>
		/// GetAddress picks the telegram address from this: Primary uses PrimaryAddress, Secondary
		/// the slave-select address, PointToPoint the point-to-point address, and any other value
		/// gives null.
		/// </summary>
		public MBus.EnumConnectionType Addressing { get; set; }
		/// <summary>
		/// Set only by ReadDeviceInfo; 0 when the answer had no readable serial number record.
		/// </summary>
		public UInt32 SerialNumber { get; private set; }
		public Version HardwareVersion { get; private set; }
		public Version SoftwareVersion { get; private set; }

		/// <summary>
		/// Header bytes 13 and 14 of the last standard telegram; SelectDevice refuses to run while
		/// either is null.
		/// </summary>
		public Byte VersionByte { get; private set; }
		public Byte Medium { get; private set; }
		/// <summary>
		/// Text decoded by ExtractScratchpad; null when the answer held no scratchpad record.
		/// </summary>
		public String Scratchpad { get; private set; }

		/// <summary>
		/// Radio capabilities default to none; derived classes override them.
		/// </summary>
		public virtual bool HasLoRa => false;
		public virtual bool HasWMBus => false;

		/// <summary>
		/// Filled by ReadCalibrationInfo; null before that and when the seal-year cell holds a
		/// NoPage.
		/// </summary>
		public CalibrationInfo Calibration { get; private set; }
		/// <summary>
		/// Computed on every access by the virtual GetCategories, which returns null in this base
		/// class.
		/// </summary>
		public List<Tuple<byte, string>> InfoPages => GetCategories();

		/// <summary>
		/// Computed on every access by GetInfoPagesVirtualId, null in this base class.
		/// </summary>
		public Dictionary<EnumConfiguration, int> VirtualCell_IDs => GetInfoPagesVirtualId();
		/// <summary>
		/// Row and column of the heat-carrier list cell that SetFluid rewrites; without an override
		/// it is (0, 0).
		/// </summary>
		public virtual (byte, byte) FluidCoordinates { get; }

		/// <summary>
		/// Excluded from XML serialization; cleared at the start of SendCommand, SendRequest and
		/// many high-level operations, then set to the newest failure text.
		/// </summary>
		[XmlIgnore]
		public string LastErrorMessage { get; protected set; } = "";
		[XmlIgnore]
		public Exception LastException { get; protected set; } = null;
		#endregion Public members

		#region Private & internal members

		/// <summary>
		/// Replaced by UseInterface; when null, SendCommand and SendRequest report a failed send
		/// and ExecuteCommands returns false.
		/// </summary>
		IBinaryConnection Connection { get; set; }

		/// <summary>
		/// Log of every command sent or queued by this instance in creation order; no method in
		/// this class removes entries.
		/// </summary>
		List<Command> CommandList { get; set; } = null; // This list will be created at need, to save memory while not used.
		/// <summary>
		/// Commands registered by AddCommand but not yet answered, keyed by Command.Index;
		/// AddResponse removes the entry whether or not the lookup in CommandList found the
		/// command.
		/// </summary>
		Dictionary<int, Command> WaitingForAnswer { get; set; } // this data is used while sending commands.
		/// <summary>
		/// Position in CommandList of the last command that was actually sent, -1 for none.
		/// Commands queued while Offline stay after it until ExecuteCommands sends them.
		/// </summary>
		int CommandIndex { get; set; }

		#endregion Private & internal members

		#region Public properties

		/// <summary>
		/// Compares SoftwareVersion part by part: 4.0 and 3.2.0 give true, 3.1.11 gives true,
		/// 3.1.10 false, and 3.1 without a build part gives false because Version.Build is then -1.
		/// A null SoftwareVersion, as before ReadDeviceInfo, gives false.
		/// </summary>
		public virtual bool CheckSealUnlockLockSupported {
			// Only Software Version 3.1.11 and above supports calibration seal read/write protection
			get
			{
				bool unlockLockSupported = false;
				if (null != SoftwareVersion)
				{
					int major = SoftwareVersion.Major;
					int minor = SoftwareVersion.Minor;
					int build = SoftwareVersion.Build;
					if (3 < major)
					{
						unlockLockSupported = true;
					}
					else if (3 == major)
					{
						if (1 < minor)
						{
							unlockLockSupported = true;
						}
						else
						{
							if (1 == minor)
							{
								unlockLockSupported = 11 <= build;
							}
						}
					}
				}
				return unlockLockSupported;
			}
		}
		#endregion Public properties

		#region Constructors

		/// <summary>
		/// Offline instance without a connection: the chained constructor sets Offline to false, so
		/// it is set to true afterwards and every send only fills the command list.
		/// </summary>
		public VelnefenST()
			: this(null, MBus.EnumConnectionType.Unknown, 0, 0)
		{
			Offline = true;
		}

		/// <summary>
		/// Addresses whichever device answers the point-to-point address.
		/// </summary>
		public VelnefenST(IBinaryConnection communication)
			: this(communication, MBus.EnumConnectionType.PointToPoint, 0, 0)
		{
		}

		public VelnefenST(IBinaryConnection communication, MBus.EnumConnectionType addressing, byte primaryAddress)
			: this(communication, addressing, primaryAddress, 0)
		{ }
		/// <summary>
		/// Addresses the device by secondary address; PrimaryAddress stays 0.
		/// </summary>
		public VelnefenST(IBinaryConnection communication, uint secondaryAddress)
			: this(communication, MBus.EnumConnectionType.Secondary, 0, secondaryAddress)
		{ }

		/// <summary>
		/// Every other constructor chains here. The command list and the waiting map are created up
		/// front, and CommandIndex starts at -1 so the first sent command moves it to 0.
		/// </summary>
		public VelnefenST(IBinaryConnection communication, MBus.EnumConnectionType addressing, byte primaryAddress, uint secondaryAddress)
		{
			Addressing = addressing;
			PrimaryAddress = new Byte(primaryAddress);
			SecondaryAddress = secondaryAddress;

			Offline = false;
			Connection = communication;
			CommandList = new List<Command>(); // This list will be created at need, to save memory while not used.
			CommandIndex = -1;
			WaitingForAnswer = new Dictionary<int, Command>();
		}

		#endregion Constructors

		#region Class methods

		/// <summary>
		/// Passes the point-to-point address as primary address, which only matters for Primary
		/// addressing.
		/// </summary>
		public static Byte GetAddress(MBus.EnumConnectionType addressing) { return GetAddress(addressing, MBus.PointToPoint_Address); }
		/// <summary>
		/// Maps an addressing mode to the address byte a telegram carries; Unknown and any other
		/// unlisted mode return null.
		/// </summary>
		public static Byte GetAddress(MBus.EnumConnectionType addressing, Byte primaryAddress)
		{
			Byte address = null;
			switch (addressing)
			{
				case MBus.EnumConnectionType.Primary:
					address = primaryAddress;
					break;
				case MBus.EnumConnectionType.Secondary:
					address = MBus.SlaveSelectAddress;
					break;
				case MBus.EnumConnectionType.PointToPoint:
					address = MBus.PointToPoint_Address;
					break;
				default:
					break;
			}
			return address;
		}

		/// <summary>
		/// Two-step read without command logging. It first switches the device to the standard
		/// answer and requires the exact acknowledge, then sends a UD2 request and reads an answer
		/// sized by MBus.GetTelegramLength. Unknown addressing sends to address 0.
		/// </summary>
		public static bool ReadStandardTelegram(IBinaryConnection connection, MBus.EnumConnectionType addressing, byte primaryAddress, out byte[] answer)
		{
			bool success = true;
			byte address = 0;
			switch (addressing)
			{
				case MBus.EnumConnectionType.Primary:
					address = primaryAddress;
					break;
				case MBus.EnumConnectionType.Secondary:
					address = (byte)MBus.SlaveSelectAddress;
					break;
				case MBus.EnumConnectionType.PointToPoint:
					address = (byte)MBus.PointToPoint_Address;
					break;
				default:
					break;
			}
			answer = null;

			byte[] data = MBus.GetTelegram_StandardData(address);
			// A null connection yields false without sending, and answer stays null.
			success = (null != connection ? connection.Request(data, MBus.OK.ToArray(), "Set Standard-Telegram") : false);

			if (success)
			{
				success = connection.Request(MBus.GetTelegram_UD2(address), MBus.GetTelegramLength, out answer, "ReqUD2");
			}
			return success;
		}

		/// <summary>
		/// Copies the header fields into the given device and returns it; returns null when the
		/// device is null or the answer is too short, and leaves the device unchanged in both
		/// cases.
		/// </summary>
		public static VelnefenST ExtractHeaderInfo(byte[] answer, VelnefenST velnefen)
		{
			VelnefenST device = null;
			if (null != velnefen)
			{
				byte primaryAddress, versionByte, medium;
				uint secondaryAddress;
				if (ExtractHeaderInfo(answer, out primaryAddress, out versionByte, out medium, out secondaryAddress))
				{
					velnefen.PrimaryAddress = new Byte(primaryAddress);
					velnefen.VersionByte = new Byte(versionByte);
					velnefen.Medium = new Byte(medium);
					velnefen.SecondaryAddress = secondaryAddress;
					device = velnefen;
				}
			}
			return device;
		}

		/// <summary>
		/// Reads fixed positions of the answer frame: byte 5 primary address, bytes 7 to 10
		/// secondary address in BCD, byte 13 version byte, byte 14 medium. The answer must not be
		/// null and needs at least 19 bytes; on false every out value is 0.
		/// </summary>
		public static bool ExtractHeaderInfo(byte[] answer, out byte primaryAddress, out byte versionByte, out byte medium, out uint secondaryAddress)
		{
			bool success = false;
			primaryAddress = 0;
			versionByte = 0;
			medium = 0;
			secondaryAddress = 0;

			if (18 < answer.Length)
			{
				primaryAddress = answer[5];
				versionByte = answer[13];
				medium = answer[14];
				byte[] arr = BaseLibrary.Array.SubArray<byte>(answer, 7, 4);
				// With MBus.LittleEndian the BCD bytes arrive lowest first; reversing puts the
				// highest pair first, so bytes 78 56 34 12 give 12345678.
				if (MBus.LittleEndian) { arr = arr.Reverse(); }
				secondaryAddress = arr.FromBCDtoUInt(0, 4);
				success = true;
			}
			return success;
		}

		/// <summary>
		/// Finds the first occurrence of the byte signature and decodes the four bytes after it as
		/// a BCD number. Returns 0 when the signature is missing, when the value would run past the
		/// end, or when the digits do not parse as a UInt32.
		/// </summary>
		public static UInt32 ExtractSerialNumber(byte[] answer, LogDelegates.Error funcLogError = null)
		{
			UInt32 serialNumber = 0;
			bool success = true;

			// Signature der Seriennummer
			byte[] signature = new byte[] { 0x0C, 0x78 };

			// Index ermitteln
			int start = answer.IndexOf(signature);
			// The slice holds signature and value and must lie wholly inside the answer; a
			// signature found at index 20 needs at least 26 bytes.
			int sizeInBytes = 4; // 4byte 
			int length = signature.Length + sizeInBytes;  // Signatur + 4 Bytes Seriennummer
			if (-1 < start && start + length <= answer.Length)
			{
				// Seriennummer extrahieren
				byte[] arr = BaseLibrary.Array.SubArray<byte>(answer, start, length);
				// With LittleEndian set, reversing the whole slice moves the four value bytes to
				// the front, highest byte first, and the signature to the end, so decoding from
				// offset 0 reads only the value.
				if (MBus.LittleEndian) { arr = arr.Reverse(); }
				string strSerial = arr.FromBCDtoString(0, sizeInBytes);

				// String in UINT wandeln
				success = UInt32.TryParse(strSerial, out uint tmp);

				if (!success)
				{
					if (null != funcLogError)
					{
						string message = "Failed to read serial number from standard telegram.";
						funcLogError?.Invoke(message, MethodInfo.GetCurrentMethod(), Thread.CurrentThread);
					}
				}
				serialNumber = success ? tmp : 0;
			}
			return serialNumber;
		}

		/// <summary>Extract firmware version from answer.</summary>
		/// <param name="answer"></param>
		/// <param name="funcLogError"></param>
		/// <returns></returns>
		public static Version ExtractFirmware(byte[] answer, LogDelegates.Error funcLogError = null)
		{
			// Null means the signature was not found; 0.0.0 means it was found but its bytes did
			// not decode as BCD.
			Version fwVersion = null;
			bool success = true;

			// Signature der Firmware
			byte[] signature = new byte[] { 0x0B, 0xFD, 0x0E };

			// Index ermitteln
			int start = answer.IndexOf(signature);
			int sizeInBytes = 3; // 3byte 
			int length = signature.Length + sizeInBytes;  // Signatur + 3 Bytes Firmware
			if (success && -1 < start && start + length <= answer.Length)
			{
				// Firmware extrahieren
				byte[] arr = BaseLibrary.Array.SubArray<byte>(answer, start, length);
				if (MBus.LittleEndian) { arr = arr.Reverse(); }
				// Example: value bytes 11 01 03 after the signature become 03 01 11 after
				// reversing, which decode as BCD to 3, 1 and 11 and give Version 3.1.11.
				arr = arr.FromBCDtoByte(0, sizeInBytes);
				success = null != arr;
				if (success)
				{
					fwVersion = new Version(arr[0], arr[1], arr[2]);
				}
				else
				{
					if (null != funcLogError)
					{
						string message = "Failed to read firmware version from standard telegram.";
						funcLogError?.Invoke(message, MethodInfo.GetCurrentMethod(), Thread.CurrentThread);
					}
					fwVersion = new Version(0, 0, 0);
				}
			}
			return fwVersion;
		}

		/// <summary>Extract hardware version from answer.</summary>
		/// <param name="answer"></param>
		/// <param name="funcLogError"></param>
		/// <returns></returns>
		public static Version ExtractHardware(byte[] answer, LogDelegates.Error funcLogError = null)
		{
			// Works like ExtractFirmware with four value bytes and a four-part Version; the
			// fallback after a decoding failure has only three parts.
			Version hwVersion = null;
			bool success = true;

			// Signature der Hardware
			byte[] signature = new byte[] { 0x0C, 0xFD, 0x0D };

			// Index ermitteln
			int start = answer.IndexOf(signature);
			int sizeInBytes = 4; // 4byte 
			int length = signature.Length + sizeInBytes;  // Signatur + 4 Bytes Hardware
			if (success && -1 < start && start + length <= answer.Length)
			{
				// Hardware extrahieren
				byte[] arr = BaseLibrary.Array.SubArray<byte>(answer, start, length);
				if (MBus.LittleEndian) { arr = arr.Reverse(); }
				arr = arr.FromBCDtoByte(0, sizeInBytes);
				success = null != arr;
				if (success)
				{
					hwVersion = new Version(arr[0], arr[1], arr[2], arr[3]);
				}
				else
				{
					if (null != funcLogError)
					{
						string message = "Failed to read hardware version from standard telegram.";
						funcLogError?.Invoke(message, MethodInfo.GetCurrentMethod(), Thread.CurrentThread);
					}
					hwVersion = new Version(0, 0, 0);
				}
			}
			return hwVersion;
		}

		/// <summary>
		/// Reads a length-prefixed text: after the three signature bytes comes one length byte,
		/// then that many text bytes. Returns null when the signature, the length byte or the full
		/// text lies outside the answer, and an empty string for length 0.
		/// </summary>
		public static string ExtractScratchpad(byte[] answer, LogDelegates.Error funcLogError = null)
		{
			string scratchpad = null;
			bool success = true;

			byte[] signature = new byte[] { 0x0D, 0xFD, 0x11 };

			// Index ermitteln
			int start = answer.IndexOf(signature);
			int offset = 0;
			int sizeInBytes = 1; // 1byte 
			int length = signature.Length + sizeInBytes;  // Signatur + 1 Byte Laenge
			if (success && -1 < start && start + length <= answer.Length)
			{
				byte[] sub = BaseLibrary.Array.SubArray<byte>(answer, start, length);
				success = null != sub;
				if (success && length <= sub.Length)
				{
					start += length;
					// The length byte sits right after the signature; start now points at the
					// first text byte.
					sizeInBytes = sub[signature.Length];
					length = sizeInBytes;
					// Example: a signature at index 30 with length byte 5 puts the text in bytes
					// 34 to 38, so the answer needs at least 39 bytes.
					success = (start + length) <= answer.Length;
					if (success)
					{
						sub = BaseLibrary.Array.SubArray<byte>(answer, start, length);
						success = null != sub;
						if (success)
						{
							// The scratchpad text is stored in reverse byte order, so it is
							// flipped before decoding in code page 850, as MBus.EncodeString writes it.
							if (MBus.LittleEndian) { sub = sub.Reverse(); }
							// Code page 850 maps one byte to one character, so the decoded string
							// has sizeInBytes characters and the Substring keeps all of them.
							scratchpad = System.Text.Encoding.GetEncoding(850).GetString(sub).Substring(offset, sizeInBytes);
						}
					}
				}
			}
			return scratchpad;
		}

		/// <summary>Convert a MBus-byte array into an MBus-Telegram.</summary>
		/// <param name="telegram">A MBus-byte array.</param>
		/// <returns>A decoded MBus-Telegram.</returns>
		public static NodeTelegram ParseMBusTelegram(byte[] telegram)
		{
			// Decode every datarecord
			ParserParameters parameters = new ParserParameters();
			// Keeps the leading zeros of BCD values as stored; DecodeMBusTelegram trims them
			// itself only for its comparison.
			parameters.PreserveLeadingZeroesForBcdCodedValues = true;
			MbusApplicationLayerDissector dissector = new MbusApplicationLayerDissector(parameters);
			NodeTelegram node = new NodeTelegram(telegram);

			// The node spans the whole array from byte 0, so the callers pass the application
			// payload taken by MBus.GetPayload rather than a full frame.
			node.StartPos = 0;
			node.Length = telegram.Length;
			dissector.FullFrameDissect(node);
			return node;
		}
		/// <summary>Convert a byte array representing an mbus-telegram into a string array.</summary>
		/// <param name="telegram"></param>
		/// <param name="separator">String to be used between the fields.</param>
		/// <returns>Each line of this array represents a data record of the telegram + one headline.</returns>
		public static string[] DecodeMBusTelegram(byte[] telegram, string separator = " ｜ ")
		{
			// The headline row is always present, so the result is never null and has two more
			// lines than data records: headline, ruler and one line per record.
			string[] all = null;
			// Decode every datarecord
			var parameters = new ParserParameters();
			parameters.PreserveLeadingZeroesForBcdCodedValues = true;
			MbusApplicationLayerDissector dissector = new MbusApplicationLayerDissector(parameters);
			var node = new NodeTelegram(telegram);

			// Column count must match the headline array below; space[] keeps the widest text per
			// column, starting from the headline widths.
			byte columns = 11;
			List<string[]> rows = new List<string[]>();
			string[] fields;
			int[] space = new int[columns];

			node.StartPos = 0;
			node.Length = telegram.Length;
			dissector.FullFrameDissect(node);

			// Create headline + field widths
			rows.Add(fields = new string[] { "Unit", "Nr", "Tariff", "Function", "Value", "Unit", "Description", "Pos.", "DIF", "VIF", "Raw Data" });
			for (int idx = 0; idx < columns; idx++)
				space[idx] = fields[idx].Length;

			// Create data table
			foreach (var child in node.Children)
			{
				// Deal only with data records
				if (child is NodeDataRecord data)
				{
					// Records without a parsed record or without a data field are left out of the
					// table.
					var record = data.DataRecord;
					if (null == record || DifDataField.None == record.DataField)
					{
						continue;
					}
					int absStartPos;
					// Absolute byte position of the record in the telegram, shown in the Pos.
					// column.
					string id = (absStartPos=data.AbsStartPos).ToString();
					string raw = Byte.ToHex(data.RawDataRelevantOriginal.ToArray(), " ");
					string func = "";
					var function = record.FunctionField;
					// Any function value not listed leaves the Function column empty.
					switch (function)
					{
						case DifFunctionField.Invalid:
							func = "Invalid ";
							break;
						case DifFunctionField.InstantaneousValue:
							func = "Instant";
							break;
						case DifFunctionField.MaximumValue:
							func = "Maximum ";
							break;
						case DifFunctionField.MinimumValue:
							func = "Minimum";
							break;
						case DifFunctionField.ValueDuringErrorState:
							func = "Error Value ";
							break;
					}
					fields = new string[columns];
					fields[0] = record.Subunit + "";
					fields[1] = record.StorageNr + "";
					fields[2] = record.Tariff + "";
					fields[3] = func;

					// Value is the reading as stored and BaseValue the scaled one; leading zeros
					// are trimmed only from whole numbers, so 000123 and 123 compare equal while
					// 0.5 keeps its zero.
					var value = record.Data.Value;
					var scaled = record.Data.BaseValue;
					// Remove leading zeroes without changing the numeric 
					if (!value.Contains(',') && !value.Contains('.'))
						value = value.TrimStart('0');
					if (!scaled.Contains(',') && !scaled.Contains('.'))
						scaled = scaled.TrimStart('0');

					// When both agree after trimming only the scaled value is shown; otherwise
					// both, e.g. 12345 (123.45).
					if (value.Equals(scaled)) fields[4] = record.Data.BaseValue;
					else fields[4] = record.Data.Value + " (" + scaled + ")";

					// A matching unit is shown once, a different one as unit (base unit); with no
					// base unit the trimmed raw value replaces the value column instead.
					if (record.Data.Unit.Equals(record.Data.BaseUnit)) fields[5] = record.Data.BaseUnit;
					else
					{
						if (string.IsNullOrEmpty(record.Data.BaseUnit))
						{
							fields[4] = value;
							fields[5] = record.Data.Unit;
						}
						else fields[5] = record.Data.Unit + " (" + record.Data.BaseUnit + ")";
					}
					fields[6] = record.Data.VifCode.Description;
					fields[7] = id;
					fields[8] = record.DIF;
					fields[9] = record.VIF;
					fields[10] = raw;

					rows.Add(fields);
					// Nulls become empty strings before measuring, so PadRight below never meets
					// null; the row is already in the list, but it is the same array, so the
					// change shows there too.
					for (int idx = 0; idx < columns; idx++)
					{
						if (null == fields[idx]) fields[idx] = "";
						if (space[idx] < fields[idx].Length)
							space[idx] = fields[idx].Length;
					}
				}
			}
			int numrows = rows.Count;
			if (0 < numrows)
			{
				int idx;
				// One more slot than rows: index 0 holds the headline, 1 the ruler line, and data
				// row n sits at n + 1.
				all = new string[numrows + 1];
				idx = 0;
				fields = rows[idx];
	
				// Adjust the field widths
				for (int col = 0; col < columns; col++)
				{
					fields[col] = fields[col].PadRight(space[col]);
				}
				// The three leading spaces match the row numbers padded to three characters below,
				// so all columns line up.
				all[idx++] = "   " + separator + string.Join(separator, fields);
				// Ruler of '⎯' characters as long as the finished headline.
				all[idx] = "".PadRight(all[0].Length, '⎯');
				idx = 1;
				for (; idx < numrows; idx++)
				{
					fields = rows[idx];

					// Adjust the field widths
					for (int col = 0; col < columns; col++)
					{
						fields[col] = fields[col].PadRight(space[col]);
					}
					// The row number is the 1-based record number right-aligned in three
					// characters; from 1000 on it widens and shifts that line.
					all[idx + 1] = (idx).ToString().PadLeft(3) + separator + string.Join(separator, fields);
				}
			}
			return all;
		}

		/// <summary>Builds a telegram enclosed by a typical HighLevelTelegram frame.</summary>
		/// <param name="primaryAddress">An M-Bus primary address.</param>
		/// <param name="data">The enbedded payload.</param>
		/// <returns>A byte array encoded like a HighLevelTelegram.</returns>
		public static byte[] GetHighLevelTelegram(Byte primaryAddress, Byte[] data, Byte ciField = null) { return GetHighLevelTelegram(MBus.EnumConnectionType.Primary, primaryAddress, data, ciField); }
		/// <summary>Builds a telegram enclosed by a typical HighLevelTelegram frame.</summary>
		/// <param name="addressing">How to address the device.</param>
		/// <param name="data">The enbedded payload.</param>
		/// <returns>A byte array encoded like a HighLevelTelegram.</returns>
		public static byte[] GetHighLevelTelegram(MBus.EnumConnectionType addressing, Byte[] data, Byte ciField) { return GetHighLevelTelegram(addressing, null, data, ciField); }
		/// <summary>Builds a telegram enclosed by a typical HighLevelTelegram frame.</summary>
		/// <param name="addressing">How to address the device.</param>
		/// <param name="primaryAddress">An M-Bus primary address.</param>
		/// <param name="data">The enbedded payload.</param>
		/// <returns>A byte array encoded like a HighLevelTelegram.</returns>
		public static byte[] GetHighLevelTelegram(MBus.EnumConnectionType addressing, Byte primaryAddress, Byte[] data) { return GetHighLevelTelegram(addressing, primaryAddress, data, MBus.CI_Parametrization | MBus.CI_ModeBit); }

		/// <summary>Builds a telegram enclosed by a typical HighLevelTelegram frame.</summary>
		/// <param name="addressing">How to address the device.</param>
		/// <param name="primaryAddress">An M-Bus primary address.</param>
		/// <param name="data">The enbedded payload.</param>
		/// <param name="ciField">An M-Bus control information field.</param>
		/// <returns>A byte array encoded like a HighLevelTelegram.</returns>
		public static byte[] GetHighLevelTelegram(MBus.EnumConnectionType addressing, Byte primaryAddress, Byte[] data, Byte ciField)
		{
			byte[] telegram = null;
			// A null ciField falls back to parametrization plus mode bit, the same default as the
			// three-argument overload; low-level telegrams pass parametrization alone.
			if (null == ciField) { ciField = MBus.CI_Parametrization | MBus.CI_ModeBit; }
			// Unknown addressing returns null; Secondary and PointToPoint ignore primaryAddress,
			// so null may be passed for them.
			switch (addressing)
			{
				case MBus.EnumConnectionType.Primary:
					telegram = MBus.GetHighLevelTelegram((byte)primaryAddress, data, ciField);
					break;
				case MBus.EnumConnectionType.Secondary:
					telegram = MBus.GetHighLevelTelegram((byte)MBus.SlaveSelectAddress, data, ciField);
					break;
				case MBus.EnumConnectionType.PointToPoint:
					telegram = MBus.GetHighLevelTelegram((byte)MBus.PointToPoint_Address, data, ciField);
					break;
				default:
					break;
			}
			return telegram;
		}

		/// <summary>Builds a telegram enclosed by a typical HighLevelTelegram and LowLevelTelegram frames.</summary>
		/// <param name="primaryAddress">An M-Bus primary address.</param>
		/// <param name="command">A low level command.</param>
		/// <param name="data">The embedded payload.</param>
		/// <returns>A byte array encoded like a LowLevelTelegram, enclosed by a HigLevelTelegram.</returns>
		public static byte[] GetLowLevelTelegram(Byte primaryAddress, byte command, Byte[] data) { return GetLowLevelTelegram(MBus.EnumConnectionType.Primary, primaryAddress, command, data); }

		/// <summary>Builds a telegram enclosed by a typical HighLevelTelegram and LowLevelTelegram frames.</summary>
		/// <param name="addressing">How to address the device.</param>
		/// <param name="primaryAddress">An M-Bus primary address.</param>
		/// <param name="command">A low level command.</param>
		/// <param name="data">The embedded payload.</param>
		/// <returns>A byte array encoded like a LowLevelTelegram, enclosed by a HigLevelTelegram.</returns>
		public static byte[] GetLowLevelTelegram(MBus.EnumConnectionType addressing, Byte primaryAddress, byte command, Byte[] data)
		{
			byte[] telegram = null;
			// Payload layout: low-level marker, command byte, then the data bytes; null or empty
			// data leaves just the two header bytes, e.g. 0F 17 for SetDefaultValues.
			Byte[] llt = new Byte[(data != null ? data.Length : 0) + 2];
			llt[0] = LowLevelTelegram;
			llt[1] = new Byte(command);
			if (0 < (data != null ? data.Length : 0)) { data.CopyTo(llt, 2); }
			// Low-level commands use the parametrization CI without the mode bit.
			telegram = GetHighLevelTelegram(addressing, primaryAddress, llt, MBus.CI_Parametrization);
			return telegram;
		}

		/// <summary>Builds a telegram that sets the access level.</summary>
		/// <param name="addressing">How to address the device.</param>
		/// <param name="primaryAddress">An M-Bus primary address.</param>
		/// <param name="access">The requested access level</param>
		/// <returns>A byte array encoded like a LowLevelTelegram, enclosed by a HigLevelTelegram.</returns>
		public static byte[] GetLowLevelTelegram(MBus.EnumConnectionType addressing, Byte primaryAddress, PageTypeDefinition.EnumLockLevel access)
		{
			// The lock level travels as one byte holding the enum's numeric value.
			byte command = (byte)LowLevel_SetLockLevel;
			Byte[] data = { new Byte((int)access) };
			return GetLowLevelTelegram(addressing, primaryAddress, command, data);
		}

		/// <summary>Read cell data from device.</summary>
		/// <param name="addressing">How to address the device.</param>
		/// <param name="primaryAddress">An M-Bus primary address.</param>
		/// <param name="row">cell row</param>
		/// <param name="column">cell column</param>
		/// <returns>A byte array encoded like a LowLevelTelegram, enclosed by a HigLevelTelegram.</returns>
		public static byte[] GetTelegram_ReadCell(MBus.EnumConnectionType addressing, Byte primaryAddress, byte row, byte column)
		{
			byte[] telegram = null;

			// Column comes before row in the payload: reading row 4, column 9 gives 0F 02 09 04.
			Byte[] cell = new Byte[4];
			cell[0] = LowLevelTelegram;
			cell[1] = new Byte((byte)LowLevel_Read);
			cell[2] = new Byte(column);
			cell[3] = new Byte(row);

			telegram = GetHighLevelTelegram(addressing, primaryAddress, cell, MBus.CI_Parametrization);
			return telegram;
		}
		/// <summary>Write data to cell.</summary>
		/// <param name="addressing">How to address the device.</param>
		/// <param name="primaryAddress">An M-Bus primary address.</param>
		/// <param name="row">cell row</param>
		/// <param name="column">cell column</param>
		/// <param name="data">cell content</param>
		/// <returns>A byte array encoded like a LowLevelTelegram, enclosed by a HigLevelTelegram.</returns>
		public static byte[] GetTelegram_WriteCell(MBus.EnumConnectionType addressing, Byte primaryAddress, byte row, byte column, Byte[] data)
		{
			byte[] telegram = null;
			// Without data no telegram is built and null is returned.
			if (null != data && 0 < data.Length)
			{
				Byte[] cell = new Byte[4 + data.Length];
				cell[0] = LowLevelTelegram;
				cell[1] = new Byte((byte)LowLevel_Write);
				cell[2] = new Byte(column);
				cell[3] = new Byte(row);

				data.CopyTo(cell, 4);
				telegram = GetHighLevelTelegram(addressing, primaryAddress, cell, MBus.CI_Parametrization);
			}
			return telegram;
		}
		/// <summary>Set default parameter values.</summary>
		/// <param name="addressing">How to address the device.</param>
		/// <param name="primaryAddress">An M-Bus primary address.</param>
		/// <returns>A byte array encoded like a LowLevelTelegram, enclosed by a HigLevelTelegram.</returns>
		public static byte[] GetTelegram_SetDefaultParameter(MBus.EnumConnectionType addressing, Byte primaryAddress)
		{
			return GetLowLevelTelegram(addressing, primaryAddress, (byte)LowLevel_SetDefaultValues, null);
		}
		/// <summary>Reset counter</summary>
		/// <param name="addressing">How to address the device.</param>
		/// <param name="primaryAddress">An M-Bus primary address.</param>
		/// <returns>A byte array encoded like a LowLevelTelegram, enclosed by a HigLevelTelegram.</returns>
		public static byte[] GetTelegram_CounterReset(MBus.EnumConnectionType addressing, Byte primaryAddress)
		{
			return GetLowLevelTelegram(addressing, primaryAddress, (byte)LowLevel_CounterReset, null);
		}
		/// <summary>Write data to cell.</summary>
		/// <param name="addressing">How to address the device.</param>
		/// <param name="primaryAddress">An M-Bus primary address.</param>
		/// <param name="row">cell row</param>
		/// <param name="column">cell column</param>
		/// <param name="value">cell content</param>
		/// <returns>A byte array encoded like a LowLevelTelegram, enclosed by a HigLevelTelegram.</returns>
		public static byte[] GetTelegram_WriteCell(MBus.EnumConnectionType addressing, Byte primaryAddress, byte row, byte column, float value)
		{
			byte[] telegram = null;
			// Invariant culture keeps a dot as decimal point: 21.5 becomes "21.5", the ';'
			// terminator is added, and ToMBusData prefixes the length, so the cell data is 5
			// followed by the five text bytes.
			string strValue = ToMBusString(value);
			
			Byte[] data = ToMBusData(strValue+";");
			telegram = GetTelegram_WriteCell(addressing, primaryAddress, row, column, data);
			return telegram;
		}
		/// <summary>Export logger records.</summary>
		/// <param name="first">first index</param>
		/// <param name="last">last index</param>
		/// <returns>The telegrams of all given loggerindices</returns>
		public static List<byte[]> GetTelegram_LoggerSelection(int first, int last)
		{
			// Stays null when the clamped range is empty, e.g. for first 600, which lies above the
			// cap of 500.
			List<byte[]> telegrams = null;

			// Indices are clamped to 0..500; ExportLoggerRecords and SelectLoggerIndex already
			// raise first to at least 1.
			first = Math.Max(0, first);
			last = Math.Min(500, last);

			if (first <= last)
			{
				// Templates reused for every index; each one is overwritten in place and cloned
				// before it is added, so list entries never share an array.
				byte[] telegram1 = new byte[] { 0x00, 0x00, 0x00, 0x7E };
				byte[] telegram2 = new byte[] { 0x00, 0x00, 0x00, 0x01, 0x7E };
				telegrams = new List<byte[]>();
				for (int idx = first; idx <= last; idx++)
				{
					byte[] telegram = null;

					// Byte 1 gets bits 1 to 4 of idx + 3, byte 2 its value divided by 32, and the
					// evenness of idx picks byte 0. Example idx 0: 3 >> 1 = 1 and 3 >> 5 = 0 give
					// C8 81 03 7E; idx 1 gives 88 82 03 7E.
					int idxCalc = idx + 3;
					int quotient = idxCalc >> 1;
					int offset = idxCalc >> 5;

					// From index 413 the five-byte template is used and byte 2 becomes 115 plus
					// offset; idx 413: 416 >> 5 = 13 gives 0x80 and 416 >> 1 = 208 has low nibble
					// 0, so the result is 88 80 80 01 7E.
					if (idx < 413)
					{
						telegram = telegram1;
						telegram[2] = (byte)(3 + offset);
					}
					else
					{
						telegram = telegram2;
						telegram[2] = (byte)(127 + offset - 12);
					}
					telegram[0] = (byte)(0 == idx % 2 ? 0xC8 : 0x88);
					telegram[1] = (byte)(0x80 + (quotient & 0x0F));				

					telegrams.Add((byte[])telegram.Clone());
				}
			}
			return telegrams;
		}

		/// <summary>Formats a string to MBus-String data type.</summary>
		/// <param name="value">A value with dot as decimal point.</param>
		/// <returns>A byte array formated as MBus String data type.</returns>
		public static Byte[] ToMBusData(string value)
		{
			Byte[] mBusData = null;
			// The length is taken modulo 256 so that it fits the single length byte; null and
			// empty give the one-element array {0}.
			int length = ((string.IsNullOrEmpty(value)) ? 0 : value.Length) % 256;

			Byte[] arr = 0 < length ? Byte.Array(value, false) : null;
			mBusData = new Byte[length + 1];
			mBusData[0] = new Byte((byte)length);
			if (0 < length) arr.CopyTo(mBusData, 1);
			return mBusData;
		}
		/// <summary>
		/// Custom format with up to nine optional decimals in invariant culture: 3 gives "3" and
		/// 21.5 gives "21.5", with no thousands grouping.
		/// </summary>
		public static string ToMBusString(float value, string format= "0.#########")
		{
			IFormatProvider iformat = CultureInfo.InvariantCulture;
			string mBusString = value.ToString( format, iformat);
			return mBusString;
		}
		/// <summary>Formats a string to MBus-String.</summary>
		/// <param name="value">A value with dot as decimal point.</param>
		/// <param name="afterPointDigits">Max digits after point.</param>
		/// <returns>A string formated as MBus display string.</returns>
		public static string ToMBusString(string value, int afterPointDigits=0)
		{
			// Stays empty when TryParseFloat fails, which only happens when it throws, as for null
			// input.
			string mBusString = "";
			uint A;
			uint B;
			if (TryParseFloat(value, out A, out B))
			{
				if (0 < afterPointDigits)
				{
					// The fraction is padded left to three digits first, so B = 5 (from "2.005")
					// becomes "005", then padded right up to afterPointDigits; for example 2.5
					// with 4 digits gives "2.5000;", as TryParseFloat reads its fraction as 500.
					mBusString = string.Format("{0}.{1};", A, B.ToString().PadLeft(3, '0').PadRight(afterPointDigits, '0'));
				}
				else
				{
					// Without decimals only the integer part is written, with no ';', e.g. "12.7"
					// gives "12".
					mBusString = A.ToString();
				}
			}
			return mBusString;
		}
		/// <summary>Tries to convert a string contening an unsigned float into its components. Actually the parsers limits the digits before and after the point to 3.</summary>
		/// <param name="value">A value with dot as decimal point.</param>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <returns>True, if value could be converted.</returns>
		public static bool TryParseFloat(string value, out uint A, out uint B, int afterPointDigits = 3)
		{
			bool success = false;
			A = 0;
			B = 0;

			try
			{
				// ';' turns into a blank, so "12;" splits to "12 " and still parses because
				// uint.TryParse accepts trailing white space. Both '.' and ',' count as decimal
				// point, and any parts after the second are ignored.
				string[] parts = value.Replace(';', ' ').Split(new char[] { '.', ',' });
				switch (parts.Length)
				{	// Nummerische Anteile extrahieren.
					case 0:
						A = 0;
						break;
					case 1:
						if (!uint.TryParse(parts[0], out A))
						{
							A = 0;
						}
						break;
					default:
						// Parts that fail to parse become 0 instead of failing the call, so "x.5"
						// gives A = 0 and B = 500.
						if (!uint.TryParse(parts[0], out A))
						{
							A = 0;
						}
						// Extra fractional digits are cut off rather than rounded, missing ones are
						// filled with zeros, so "5" reads as 500 and "05" as 50.
						string strB = (afterPointDigits < parts[1].Length) ? parts[1].Substring(0, afterPointDigits) : parts[1].Trim().PadRight(afterPointDigits, '0');
						if (!uint.TryParse(strB, out B))
						{
							B = 0;
						}
						break;
				}
				// Higher digits are dropped by the modulo, so 12345678 becomes 2345678.
				A = A % 10000000;	// Max 7 digits before point.
				// Unparsable text still returns true with zeros; false comes only from the catch
				// below.
				success = true;
			}
			catch (Exception)
			{
			}
			return success;
		}

		#endregion Class methods

		#region CellType non static methods

		/// <summary>
		/// Builds a ranged number from index and number pages, carrying value and limits; any other
		/// page type gives null.
		/// </summary>
		public static MBus.RangedNumber GetRange(PageTypeDefinition.Page page)
		{
			MBus.RangedNumber range = null;
			if (page is IndexPage)
			{
				var pg = (IndexPage)page;
				range = new MBus.RangedNumber(page)
				{
					Value = pg.Value,
					Minimum = pg.LowerLimit,
					Maximum = pg.UpperLimit,
				};
			}
			else if (page is NumberPage)
			{
				var pg = (NumberPage)page;
				range = new MBus.RangedNumber(page)
				{
					Value = pg.Value,
					Minimum = pg.LowerLimit,
					Maximum = pg.UpperLimit,
				};
			}
			return range;
		}

		/// <summary>
		/// Only list pages give a selection, with the current index and the identifier list; other
		/// pages give null.
		/// </summary>
		public static MBus.Selection GetSelection(PageTypeDefinition.Page page)
		{
			MBus.Selection selection = null;
			if (page is ListPage)
			{
				var pg = (ListPage)page;
				selection = new MBus.Selection(page)
				{
					Index = pg.Value,
					Items = pg.IdentifierList
				};
			}
			return selection;
		}

		/// <summary>
		/// Returns the value of a text page and null for any other page type.
		/// </summary>
		public static string GetText(PageTypeDefinition.Page page)
		{
			string text = null;
			if (page is TextPage)
			{
				TextPage pg = (TextPage)page;
				text = pg.Value;
			}
			return text;
		}

		#endregion CellType non static methods

		#region VelnefenST non static methods

		#region Debugging helper methods

		/// <summary>
		/// Multi-line status text with one "Name = value" line per field, each prefixed by indent
		/// spaces. The IDs listed after WaitingForAnswer are collected from CommandList rather than
		/// from the waiting map.
		/// </summary>
		public string GetDebugInfo(byte indent, byte width)
		{
			string data = "";
			string _indent = new string(' ', indent);
			List<int> indices = new List<int>();
			foreach (Command cmd in CommandList)
			{
				// A command counts as pending when neither a response nor an error has been
				// stored.
				if (null == cmd.Response && string.IsNullOrEmpty(cmd.Error)) // Commands without response and without error
				{
					indices.Add(cmd.Index);
				}
			}

			indent += width;
			data += $"{_indent}DeviceName       = {DeviceName}\n";
			data += $"{_indent}Manufacturer     = {Manufacturer}\n";
			data += $"{_indent}PrimaryAddress   = {PrimaryAddress}\n";
			data += $"{_indent}SecondaryAddress = {SecondaryAddress}\n";
			data += $"{_indent}Addressing       = {Addressing}\n";
			data += $"{_indent}SerialNumber     = {SerialNumber}\n";
			data += $"{_indent}SoftwareVersion  = {SoftwareVersion}\n";
			data += $"{_indent}HardwareVersion  = {HardwareVersion}\n";
			data += $"{_indent}VersionByte      = 0x{Byte.ToHex(VersionByte)}\n";
			data += $"{_indent}Medium           = 0x{Byte.ToHex(Medium)}\n";
			data += $"{_indent}Scratchpad       = {Scratchpad}\n";
			data += $"{_indent}Calibration      = {(null==Calibration?"unknown":Calibration.YearFrom+", "+Calibration.IssuerId)}\n";
			data += $"{_indent}HasLoRa          = {(HasLoRa?"Yes":"No")}\n";
			data += $"{_indent}HasWMBus         = {(HasWMBus ? "Yes" : "No")}\n";
			data += $"{_indent}Offline          = {(Offline ? "Yes" : "No")}\n";
			data += $"{_indent}CommandList      = {CommandList.Count} items\n";
			data += $"{_indent}WaitingForAnswer = {WaitingForAnswer.Count} items ({String.Join(", ", indices)})\n";
			data += $"{_indent}LastErrorMessage = {LastErrorMessage}\n";
			data += $"{_indent}LastException    = {LastException?.Message}";
			return data;
		}

		/// <summary>
		/// Snapshot of the waiting commands; changing the returned list leaves WaitingForAnswer
		/// untouched, though the Command objects themselves are shared.
		/// </summary>
		public List<Command> GetUnansweredRequests()
		{
			List<Command> list = new List<Command>();

			if (null != WaitingForAnswer)
			{
				list = WaitingForAnswer.Values.ToList<Command>();
			}
			return list;
		}

		#endregion Debugging helper methods

		#region Low level communication methods
		/// <summary>Adds a command to CommandList.</summary>
		/// <param name="telegram">Command telegram.</param>
		/// <returns>Command index.</returns>
		private int AddCommand(byte[] telegram, string comment = null)
		{
			// Every send registers here first, so even offline or failing commands appear in
			// CommandList and stay waiting until a response or an error is recorded.
			System.Diagnostics.Debug.Assert(null != CommandList);
			Command cmd = new Command(telegram, comment);

			CommandList.Add(cmd);
			WaitingForAnswer[cmd.Index] = cmd;
			OnCommandListChanged?.Invoke(WaitingForAnswer.Count);
			return cmd.Index;
		}

		/// <summary>Adds a command response to CommandList (by its index).</summary>
		/// <param name="index">Command index.</param>
		/// <param name="answer">Command response.</param>
		/// <returns>boolean value, telling whether adding was successful.</returns>
		private bool AddResponse(int index, byte[] answer)
		{
			bool success = false;

			// Looks up by Command.Index, which appears once per command. Debug.Assert only stops
			// debug builds; a release build goes on and stores the message in LastErrorMessage.
			var commands = from Command cmd in CommandList where index == cmd.Index select cmd;
			success = (null != commands) && (1 == commands.Count());
			System.Diagnostics.Debug.Assert(success, $"There is no request in our list for response #{index}.");
			if (success)
			{
				commands.First().Response = answer;
			}
			else
			{
				LastErrorMessage = $"There is no command #{index}, but we received data in response ({Byte.ToHex(answer, " ")}).";
			}
			// The waiting entry is removed even when no command matched, so a response never
			// leaves an entry behind.
			System.Diagnostics.Debug.Assert(WaitingForAnswer.ContainsKey(index));
			WaitingForAnswer.Remove(index);
			OnCommandListChanged?.Invoke(WaitingForAnswer.Count);
			return success;
		}

		/// <summary>Adds a command response to CommandList (by its index).</summary>
		/// <param name="index">Command index.</param>
		/// <param name="answer">Command response.</param>
		/// <returns>boolean value, telling whether adding was successful.</returns>
		private bool AddResponse(int index, string answer)
		{
			// Same bookkeeping as the byte overload, but the text goes into Error, which marks the
			// command as failed rather than pending.
			bool success = false;

			var commands = from Command cmd in CommandList where index == cmd.Index select cmd;
			success = (null != commands) && (1 == commands.Count());
			System.Diagnostics.Debug.Assert(success, $"There is no request in our list for response #{index}.");
			if (success)
			{
				commands.First().Error = answer;
			}
			else
			{
				LastErrorMessage = $"There is no command #{index}, but we received a response ({answer}).";
			}
			System.Diagnostics.Debug.Assert(WaitingForAnswer.ContainsKey(index));
			WaitingForAnswer.Remove(index);
			OnCommandListChanged?.Invoke(WaitingForAnswer.Count);
			return success;
		}

		/// <summary>Send all commands which are allready in CommandList.</summary>
		/// <returns>True if all commands could be sent, otherwise false.</returns>
		public virtual bool ExecuteCommands()
		{
			// Without a connection nothing is sent and false is returned; otherwise every command
			// after CommandIndex is sent in list order, as queued while Offline.
			bool success = (null != Connection);
			if (success && -1 <= CommandIndex && CommandIndex < CommandList?.Count)
			{
				System.Diagnostics.Debug.Assert(null != CommandList);
				for (int idx = CommandIndex + 1; idx < CommandList.Count; idx++)
				{
					byte[] answer = null;
					// Once one request fails, success stays false and the && skips the remaining
					// sends; those commands still get an error recorded and CommandIndex still
					// moves to the end of the list.
					success = success && Connection.Request(CommandList[idx].Request, MBus.GetTelegramLength, out answer, CommandList[idx].Comment);
					if (success)
					{
						// AddResponse looks commands up by Command.Index, not by list position.
						AddResponse(CommandList[idx].Index, answer);
					}
					else
					{
						var msgError = Connection.LastErrorMessage;
						var request = CommandList[idx].Request;
						// idx here is the list position, while the error is stored under
						// Command.Index.
						LastErrorMessage = $"Failed to send request #{idx} [{Byte.ToHex(request, " ")}]: {(String.IsNullOrEmpty(msgError) ? "no details" : msgError)}";
						AddResponse(CommandList[idx].Index, LastErrorMessage);
					}
					CommandIndex = idx;
				}
			}
			return success;
		}

		/// <summary>Dumps CommandList to a string.</summary>
		/// <returns>The string representing CommandList.</returns>
		public virtual string DumpCommands()
		{
			string strRes = "";
			if (null != CommandList)
			{
				for (int i = 0; i < CommandList.Count; i++)
				{
					Command cmd = CommandList[i];
					// Commands up to CommandIndex are marked executed; queued offline commands
					// show without the mark, and errors are not printed.
					strRes += $"[{i:D3}] - {cmd.Comment} (ID {cmd.Index}{(i <= CommandIndex ? ", executed" : "")})\n";
					if (null != cmd.Request)
					{
						strRes += $"  Request  [{Byte.ToHex(cmd.Request, " ")}]\n";
					}
					if (null != cmd.Response)
					{
						strRes += $"  Response [{Byte.ToHex(cmd.Response, " ")}]\n";
					}
				}
			}
			return strRes;
		}

		/// <summary>
		/// Forgets the waiting commands without touching CommandList or CommandIndex, then reports
		/// 0 through OnCommandListChanged.
		/// </summary>
		public virtual void DisposeRequests()
		{
			if (null != WaitingForAnswer)
			{
				WaitingForAnswer.Clear();
				OnCommandListChanged?.Invoke(WaitingForAnswer.Count);
			}
		}

		#endregion Low level commumication methods

		/// <summary>Sends a telegram and adds it to the command list.</summary>
		/// <param name="telegram"></param>
		/// <param name="comment"></param>
		/// <param name="maxWaitForAnswer"></param>
		/// <param name="waitAfterExecution"></param>
		/// <returns></returns>
		protected virtual bool SendCommand(byte[] telegram, string comment = null, int maxWaitForAnswer = -1, int waitAfterExecution = 0)
		{
			// For exchanges whose answer is only an acknowledge: the connection must return
			// exactly MBus.OK, and the stored response is that expected OK, not the bytes read.
			// maxWaitForAnswer and waitAfterExecution go straight to Connection.Request.
			bool success = false;
			int index = -1;

			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			string nid = $"[Thread {threadID:D2}]";
			int timeoutBackup = -1;

			LastException = null;
			LastErrorMessage = "";

			// Registered before the offline check, so offline calls build up the queue that
			// ExecuteCommands sends later.
			index = AddCommand(telegram, comment);

			// Offline reports success without sending and without moving CommandIndex, so the
			// command stays pending.
			if (Offline)
			{
				success = true;
			}
			else
			{
				string strTx = Byte.ToHex(telegram, " ");
				LogMethod?.Invoke(nid + " - " + comment, method, thread);
				LogInfo?.Invoke($"\n{nid} - ({method.DeclaringType.Name}.{method.Name}) : {comment} [{strTx}]", null, method, thread);
				byte[] ok = MBus.OK.ToArray();
				// A null connection counts as a failed send.
				success = Connection?.Request(telegram, ok, comment, maxWaitForAnswer, waitAfterExecution) ?? false;
				if (success)
				{
					AddResponse(index, ok);
					// CommandIndex moves on after success and failure alike, marking the command
					// as sent.
					CommandIndex++;
					success = true;
				}
				else
				{
					AddResponse(index, Connection?.LastErrorMessage);
					// Falls back to a message naming the comment when the connection gives none.
					LastErrorMessage = String.IsNullOrEmpty(Connection?.LastErrorMessage) ? 
						"Failed to send command ("+comment+")." : Connection.LastErrorMessage;
					CommandIndex++;
				}
				LogMethod?.Invoke(nid + $"Command ({comment}): {(success ? "succeeded" : String.IsNullOrEmpty(LastErrorMessage) ? "failed" : LastErrorMessage)}\n", method, thread);
			}
			return success;
		}

		/// <summary>Sends a request and adds it to the command list.</summary>
		/// <param name="telegram">M-Bus telegram.</param>
		/// <param name="answer">M-Bus answer.</param>
		/// <param name="comment">Request purpose.</param>
		/// <param name="maxWaitForAnswer"></param>
		/// <param name="waitAfterExecution"></param>
		/// <returns></returns>
		protected virtual bool SendRequest(byte[] telegram, out byte[] answer, string comment = null, int maxWaitForAnswer = -1, int waitAfterExecution = 0)
		{
			// Like SendCommand, but reads a whole answer sized by MBus.GetTelegramLength. Success
			// needs a completed exchange and a non-null answer; offline it returns true with
			// answer null, so callers check the answer before use.
			bool success = false;
			int index = -1;

			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LastException = null;
			LastErrorMessage = "";
			answer = null;

			index = AddCommand(telegram, comment);

			if (Offline)
			{
				success = true;
			}
			else
			{
				string strTx = Byte.ToHex(telegram, " ");
				LogMethod?.Invoke(nid + " - " + comment, method, thread);
				LogInfo?.Invoke($"\n{nid} - ({method.DeclaringType.Name}.{method.Name}) : {comment} [{strTx}]", null, method, thread);
				success = Connection?.Request(telegram, MBus.GetTelegramLength, out answer, comment, maxWaitForAnswer, waitAfterExecution) ?? false;
				if (success)
				{
					// The raw answer, even null, is stored and the command leaves the waiting
					// list.
					AddResponse(index, answer);
					CommandIndex++;
					// A send reported as successful without an answer still returns false here,
					// although the command is already recorded as answered.
					success = null != answer;
					LogMethod?.Invoke(nid + $"Request: Answer = [{Byte.ToHex(answer, " ")}]\n", method, thread);
				}
				else
				{
					AddResponse(index, Connection?.LastErrorMessage);
					LastErrorMessage = String.IsNullOrEmpty(Connection?.LastErrorMessage) ? "Failed to send request (" + comment + ")." : Connection.LastErrorMessage;
					CommandIndex++;
					LogMethod?.Invoke(nid + $"Request ({comment}) failed: { (String.IsNullOrEmpty(Connection?.LastErrorMessage) ? "no details available" : Connection.LastErrorMessage)}\n", method, thread);
				}

			}
			return success;
		}

		#region Device specific switch points

		/// <summary>
		/// Device-specific hooks with neutral defaults: no cell info, no categories, no virtual
		/// IDs, no columns and 16 matrix rows.
		/// </summary>
		public virtual CellInfo GetCellInfo(EnumCellInfo id) { return null; }
		public virtual List<Tuple<byte, string>> GetCategories() => null;
		public virtual Dictionary<EnumConfiguration, int> GetInfoPagesVirtualId() => null;
		public virtual byte GetColumnCount(byte row) => 0;
		public virtual byte GetMatrixRowCount() { return 16; }


		#endregion Device specific switch points

		#endregion

		#region M-Bus non static methods

		#region M-Bus \ Connection

		/// <summary>
		/// Swaps the connection without opening it or changing Offline.
		/// </summary>
		public virtual void UseInterface(IBinaryConnection bus)
		{
			Connection = bus;
		}

		/// <summary>
		/// Opens the connection and checks with an NKE that the device answers. Offline is cleared
		/// before IsConnected because an offline SendCommand would report success without sending.
		/// If Open fails, Offline keeps its value and the result is false; a connection without
		/// KeepAlive is closed after the check.
		/// </summary>
		public virtual bool Connect()
		{
			bool success = false;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LogMethod?.Invoke(nid,method,thread);

			if( Connection?.Open() ?? false)
			{
				Offline = false;
				success = IsConnected();
				if (!Connection?.KeepAlive ?? false)
				{
					Connection?.Close();
				}
			}
			LogVerbose?.Invoke("Connect: " + (success
        ? "succeeded"
        : String.IsNullOrEmpty(LastErrorMessage) ? "failed" : LastErrorMessage), method, thread);
			return success;
		}

		/// <summary>
		/// Closes the connection and switches to offline mode, so later sends are only queued.
		/// </summary>
		public virtual void Disconnect()
		{
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			LogMethod?.Invoke(nid ,method,thread);

			Connection?.Close();

			Offline = true;
			LogVerbose?.Invoke("Connection is offline now", method, thread);
		}

		/// <summary>
		/// Sends an NKE to the current address with a short answer wait and a longer wait after
		/// execution, and reports whether the acknowledge arrived; while Offline it returns true
		/// without sending.
		/// </summary>
		public virtual bool IsConnected()
		{
			bool success = false;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LogMethod?.Invoke(nid,method,thread);

			success = SendCommand(MBus.GetTelegram_NKE((byte)GetAddress()), "Send NKE", 100, 1111);

			LogVerbose?.Invoke("Connected: " + (success ? "Yes" : "No"), method, thread);
			return success;
		}

		#endregion M-Bus \ Connection

		/// <summary>
		/// Same mapping as the static GetAddress, using this instance's Addressing and
		/// PrimaryAddress; null for Unknown.
		/// </summary>
		public virtual Byte GetAddress()
		{
			Byte address = null;
			switch (Addressing)
			{
				case MBus.EnumConnectionType.Primary:
					address = PrimaryAddress;
					break;
				case MBus.EnumConnectionType.Secondary:
					address = MBus.SlaveSelectAddress;
					break;
				case MBus.EnumConnectionType.PointToPoint:
					address = MBus.PointToPoint_Address;
					break;
				default:
					break;
			}
			return address;
		}

		/// <summary>Send M-Bus request UD2.</summary>
		/// <param name="rows"></param>
		/// <param name="binary"></param>
		/// <returns></returns>
		public virtual bool RequestUD2(out string[] rows, out string binary)
		{
			// Sends one UD2 request and returns the payload as a decoded table plus the whole
			// answer as hex; both outs stay null on failure.
			bool success = false;
			string strComment = "Send M-Bus request UD2";

			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LogMethod?.Invoke(nid,method,thread);

			rows = null;
			binary = null;
			byte[] answer;
			if (SendRequest(MBus.GetTelegram_UD2((byte)GetAddress()), out answer, strComment))
			{
				rows = VelnefenST.DecodeMBusTelegram(Byte.Array(MBus.GetPayload(answer), 0, -1, false), " ｜ ");
				binary = Byte.ToHex(answer, " ");
				success = true;
			}
			return success;
		}

		/// <summary>Wrapper: Read SEAL YEAR from cell 4,9.</summary>
		/// <param name="sealYear">Last two digits of VelnefenSW seal year.</param>
		/// <returns>True, if SEAL YEAR could be extracted.</returns>
		public virtual bool ReadSealYear(out string sealYear)
		{
			// Reads the fixed cell row 4, column 9 and returns its value as text; a failed read or
			// a page without ObjectValue gives false with sealYear null.
			bool success = false;
			string strComment = "Read seal year";

			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LogMethod?.Invoke(nid,method,thread);

			// Cell of the seal year.
			byte row = 4, column = 9;

			if (ReadPage(row, column, out PageTypeDefinition.Page page, $"Read calibration year, cell 'Pb' [{row:D02}|{column:D02}]"))
			{
				if (null != page.ObjectValue)
				{
					sealYear = page.ObjectValue.ToString();
					success = true;
				}
				else
				{
					sealYear = null;
				}
			}
			else
			{
				sealYear = null;
			}
			return success;
		}

		/// <summary>
		/// Two-step read: switch the device to the standard telegram, which must be acknowledged,
		/// then request UD2. answer stays null when the first step fails, and both steps appear in
		/// CommandList.
		/// </summary>
		public virtual bool ReadStandardTelegram(out byte[] answer)
		{
			bool success = false;
			bool suc = true;

			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LogMethod?.Invoke(nid,method,thread);

			answer = null;

			LogVerbose?.Invoke($"Read Standard-Telegram", method, thread);
			string strComment = "Set Standard-Telegram";
			suc = SendCommand(MBus.GetTelegram_StandardData((byte)GetAddress()), strComment);
			if (suc)
			{
				strComment = "Send M-Bus request UD2";
				suc = SendRequest(MBus.GetTelegram_UD2((byte)GetAddress()), out answer, strComment);
				success = suc;
			}
			return success;
		}

		/// <summary>
		/// Same two steps as ReadStandardTelegram, selecting the short telegram first.
		/// </summary>
		public virtual bool ReadShortTelegram(out byte[] answer)
		{
			bool success = false;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LogMethod?.Invoke(nid,method,thread);

			answer = null;

			LogVerbose?.Invoke($"Read Short-Telegram", method, thread);
			if (SendCommand(MBus.GetTelegram_ShortData((byte)GetAddress()), "Set Short-Telegram"))
			{
				if (SendRequest(MBus.GetTelegram_UD2((byte)GetAddress()), out answer, "Send M-Bus request UD2"))
				{
					success = true;
				}
			}
			return success;
		}

		/// <summary>
		/// Same two steps as ReadStandardTelegram, selecting the service telegram first.
		/// </summary>
		public virtual bool ReadServiceTelegram(out byte[] answer)
		{
			bool success = false;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LogMethod?.Invoke(nid,method,thread);

			answer = null;

			LogVerbose?.Invoke($"Read Service-Telegram", method, thread);
			if (SendCommand(MBus.GetTelegram_ServiceData((byte)GetAddress()), "Set Service-Telegram"))
			{
				if (SendRequest(MBus.GetTelegram_UD2((byte)GetAddress()), out answer, "Send M-Bus request UD2"))
				{
					success = true;
				}
			}
			return success;
		}

		/// <summary>Sets payload component of answers to standard telegram.</summary>
		/// <returns>True, if payload could be changed.</returns>
		public virtual bool SetStandardTelegram()
		{
			// Sends only the selection command, which must be acknowledged with MBus.OK; no UD2
			// follows.
			return SendCommand(MBus.GetTelegram_StandardData((byte)GetAddress()), "Set Standard-Telegram");
		}

		/// <summary>Sets payload component of answers to service telegram.</summary>
		/// <returns>True, if payload could be changed.</returns>
		public virtual bool SetServiceTelegram()
		{
			return SendCommand(MBus.GetTelegram_ServiceData((byte)GetAddress()), "Set Service-Telegram");
		}

		/// <summary>Sets payload component of answers to short telegram.</summary>
		///  <returns>True, if payload could be changed.</returns>
		public virtual bool SetShortTelegram()
		{
			return SendCommand(MBus.GetTelegram_ShortData((byte)GetAddress()), "Set Short-Telegram");
		}

		/// <summary>
		/// Reads the current lock level from page [0|0]; a failed read leaves level Invalid and
		/// returns false.
		/// </summary>
		public virtual bool ReadAccessLevel(out PageTypeDefinition.EnumLockLevel level)
		{
			bool success = false;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			LogMethod?.Invoke(nid,method,thread);
			level = PageTypeDefinition.EnumLockLevel.Invalid;
			LogVerbose?.Invoke($"Get current access level", method, thread);

			// Any page type counts here; only its CurrentLockLevel is used.
			if (ReadPage(0, 0, out PageTypeDefinition.Page page, $"Read page [0|0]"))
			{
				if (null != page)
				{
					level = page?.CurrentLockLevel ?? PageTypeDefinition.EnumLockLevel.Invalid;
					success = true;
				}
			}
			return success;
		}

		/// <summary>
		/// Exports stored logger records as separator-joined text lines. For each index two
		/// requests go out: the selection telegram and a UD2 request for its answer. A header line
		/// is added whenever the record layout changes, followed by one value line per record that
		/// starts with its index. Returns null when no selection telegram could be built.
		/// </summary>
		public virtual List<string> ExportLoggerRecords(int first, int last, string separator = ";", Handler_SetInteger signalLoggerIndex = null)
		{
			List<string> records = null;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			// first becomes at least 1 and last at least first; GetTelegram_LoggerSelection then
			// caps last at 500, so first 498 and last 510 read only indices 498 to 500.
			first = Math.Max(1, first);
			last = Math.Max(first, last);

			// Select ranges of data mysterious 'log positions' that contain more than one reading in one transmission.
			List<byte[]> telegrams = GetTelegram_LoggerSelection(first, last);

			if (null != telegrams && 0 < telegrams.Count)
			{
				bool suc = true;
				// Built once and reused for every record's read-out.
				byte[] request = MBus.GetTelegram_UD2((byte)GetAddress()); // Request stored logger record
				string comment = "Read Logger Telegram(s)";

				string strInfo = "Index";
				string txt = comment;
				// Starts as the bare index header, so the first record with data always adds its
				// own header line.
				string headerLast = strInfo + separator;

				Debug.WriteLine(comment);
				records = new List<string>();
				// step is the logger index of telegrams[idx], i.e. first + idx; it goes to
				// signalLoggerIndex before each read.
				for (int idx = 0, step = first + idx; idx < telegrams.Count; idx++, step++)
				{
					// Reset for each record so the check at the end of the loop only sees errors
					// from this record.
					LastErrorMessage = null;
					Byte[] bytearr = Byte.Array(telegrams[idx], 0, -1);
					// Wrapped with the default CI of parametrization plus mode bit.
					byte[] telegram = GetHighLevelTelegram(Addressing, PrimaryAddress, bytearr);
					txt = $"  [{idx:D2}] : [{Byte.ToHex(bytearr, 0, -1)}]";
					txt += $" -> [{Byte.ToHex(telegram, " ")}]";
					Debug.WriteLine(txt);
					LogMethod?.Invoke(txt, method, thread);
					if (null != telegram && 0 < telegram.Length)
					{
						signalLoggerIndex?.Invoke(step);
						comment = $"Read Logger Record #{step}";
						LogVerbose?.Invoke(comment + " : " + Byte.ToHex(telegram, " "), method, thread);
						suc = SendRequest(telegram, out byte[] answer, comment);
						if (suc)
						{
							suc = SendRequest(request, out answer, "Send ReqUD2");
							if (suc)
							{
								string rec = $"{step}{separator}";
								string hdr = strInfo + separator;
								byte[] responsePayload = Byte.Array(MBus.GetPayload(answer), 0, -1, false);
								// The payload is parsed once for the data records and decoded a
								// second time for the debug output.
								NodeTelegram node = (null == responsePayload) ? null : VelnefenST.ParseMBusTelegram(responsePayload);
								var mbus = node?.MbusData;
								var data = mbus?.DataRecords;
								if (null != responsePayload)
								{
									string[] rows = VelnefenST.DecodeMBusTelegram(responsePayload, " ｜ ");
									foreach (string row in rows)
									{
										System.Diagnostics.Debug.WriteLine(row);
									}
								}
								// An Info or Warning remark empties the lines collected so far and
								// adds the error message in their place; the loop then ends after
								// this record because LastErrorMessage is set. Any level other
								// than these and None throws ArgumentOutOfRangeException.
								if (null != node?.Remark)
								{
									switch (node.Remark.Level)
									{
										case NodeRemark.NodeRemarkLevel.None:
											break;
										case NodeRemark.NodeRemarkLevel.Info:
										case NodeRemark.NodeRemarkLevel.Warning:
											LastErrorMessage = $"Failed to parse logger record #{step} : {node.Remark.Text}";
											LogError?.Invoke(LastErrorMessage, method, thread);
											records.Clear();
											records.Add(LastErrorMessage);
											data?.Clear();
											break;
										default:
											throw new ArgumentOutOfRangeException();
									}
								}
								// The header collects each record's VIF name and the value line
								// each value, both ending with the separator, e.g.
								// "Index;<name1>;<name2>;" and "7;<value1>;<value2>;".
								if (null != data)
								{
									foreach (var record in data)
									{
										// Missing names become "?" and missing values empty text,
										// so each line keeps one field per record.
										string descr = record?.Data.VifCode.FullName ?? "?";
										string valu = record?.Data?.Value ?? "";
										hdr += $"{descr}{separator}";
										rec += $"{valu}{separator}";
									}
									// A header equal to the previous one is not repeated, so a run
									// of records with the same layout shares one header line.
									if (!hdr.Equals(headerLast))
									{
										headerLast = hdr;
										records.Add(headerLast);
										System.Diagnostics.Debug.WriteLine("\n*** New Headline ***");
									}
									System.Diagnostics.Debug.WriteLine(headerLast + "\n" + rec);
									records.Add(rec);
								}
								else
								{
									// Without parsed data records the export stops, keeping the
									// lines collected so far.
									LastErrorMessage = $"Failed to parse logger record #{step} (telegram[{idx}] = {Byte.ToHex(telegram, " ")})";
									LogError?.Invoke(LastErrorMessage, method, thread);
									break;
								}
							}
						}
					}
					// Any error ends the loop, a failed send included, since SendRequest sets
					// LastErrorMessage.
					if (!String.IsNullOrEmpty(LastErrorMessage))
					{
						LogError?.Invoke(LastErrorMessage, method, thread);
						break;
					}
				}
				// Runs after the loop whether or not it stopped early, switching the device back
				// to its standard answer.
				SetStandardTelegram();
			}
			return records;
		}

		/// <summary>
		/// Sends only the selection telegram for one logger index, with no UD2 read-out and no
		/// switch back to the standard telegram; the result is that request's success.
		/// </summary>
		public virtual bool SelectLoggerIndex(int index)
		{
			bool success = false;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;

			index = Math.Max(1, index);

			// Select ranges of data mysterious 'log positions' that contain more than one reading in one transmission.
			List<byte[]> telegrams = GetTelegram_LoggerSelection(index, index);

			if (null != telegrams && 0 < telegrams.Count)
			{
				for (int idx = 0, step = index + idx; idx < telegrams.Count; idx++, step++)
				{
					LastErrorMessage = null;
					Byte[] bytearr = Byte.Array(telegrams[idx], 0, -1);
					byte[] telegram = GetHighLevelTelegram(Addressing, PrimaryAddress, bytearr);
					string txt = $"  [{idx:D2}] : [{Byte.ToHex(bytearr, 0, -1)}]";
					txt += $" -> [{Byte.ToHex(telegram, " ")}]";
					Debug.WriteLine(txt);
					LogMethod?.Invoke(txt, method, thread);
					if (null != telegram && 0 < telegram.Length)
					{
						string comment = $"Select Logger Record #{step}";
						LogVerbose?.Invoke(comment + " : " + Byte.ToHex(telegram, " "), method, thread);
						success = SendRequest(telegram, out byte[] answer, comment);
					}
					if (!String.IsNullOrEmpty(LastErrorMessage))
					{
						LogError?.Invoke(LastErrorMessage, method, thread);
						break;
					}
				}
			}
			return success;
		}

		/// <summary>
		/// Reads the standard telegram and fills the header fields, serial number, versions and
		/// scratchpad from it; the callback gets those values only on success. Offline the request
		/// yields no answer, so this returns false.
		/// </summary>
		public virtual bool ReadDeviceInfo(Handler_DeviceInfoRead callback = null)
		{
			bool success = false;
			bool suc = true;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LogMethod?.Invoke(nid, method, thread);
			LogInfo?.Invoke($"{nid} - ({method.DeclaringType.Name}.{method.Name}) : Read SN, Scratchpad, Firmware & Hardware Version", null, method, thread);

			byte[] answer;

			if (ReadStandardTelegram(out answer))
			{
				suc = ReadDeviceInfo(answer);
				if (null != callback && suc)
				{
					callback(SerialNumber, SoftwareVersion, HardwareVersion, Scratchpad, (byte)PrimaryAddress, SecondaryAddress);
				}
				success = suc;
			}
			else
			{
				if (null != LogError)
				{
					string message = "Failed to read standard telegram (M-Bus request UD2).";
					if (!string.IsNullOrEmpty(LastErrorMessage))
					{
						message += " " + LastErrorMessage;
					}
					LogError?.Invoke(message, method, thread);
				}
			}
			return success;
		}

		/// <summary>
		/// Header fields are set only for answers longer than 18 bytes, the record searches run on
		/// any non-null answer, and true comes back for any non-null answer even when no record was
		/// found.
		/// </summary>
		public virtual bool ReadDeviceInfo(byte[] answer)
		{
			bool success = false;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			int threadID = Thread.CurrentThread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			if (null != answer)
			{
				if (18 < answer.Length)
				{
                    // Bytes 11 and 12 hold the manufacturer code; they are reversed when little
                    // endian and decoded by MBus.DecodeCalibrationLaboratory into the Manufacturer
                    // text that SelectDevice checks.
                    var buf = BaseLibrary.Array.SubArray<byte>(answer, 11, 2);
                    if (MBus.LittleEndian) buf=buf.Reverse();
					PrimaryAddress = new Byte(answer[5]);
					Manufacturer = MBus.DecodeCalibrationLaboratory(Byte.Array(buf, 0, -1), 0);
					VersionByte = new Byte(answer[13]);
					Medium = new Byte(answer[14]);
					buf = BaseLibrary.Array.SubArray<byte>(answer, 7, 4);
					if (MBus.LittleEndian) { buf = buf.Reverse(); }
					SecondaryAddress = buf.FromBCDtoUInt(0, 4);
				}
				SerialNumber = ExtractSerialNumber(answer, LogError);
				SoftwareVersion = ExtractFirmware(answer, LogError);
				HardwareVersion = ExtractHardware(answer, LogError);
				Scratchpad = ExtractScratchpad(answer, LogError);
				success = true;
			}
			return success;
		}

		/// <summary>
		/// Reads licence data from the dongle through SentinelLoader; nothing is sent to the meter.
		/// office joins the non-blank address, name and country with " / ", and the result is true
		/// only when an issuer text was found.
		/// </summary>
		public virtual bool ReadDongleInfo(out string issuer, out string office)
		{
			bool success = false;
			SentinelDongleInfo info = new SentinelLoader().GetLicenseData();
      
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			LogMethod?.Invoke(nid, method, thread);
			// Without a dongle there is no issuer. The dongle's licence data carries no numeric ID,
			// so its authorisation mark is the issuer.
			issuer = info?.AuthorisationMark ?? "";

			office = (null == info) ? "" : string.Join(" / ", new string[] { info.Address, info.Name, info.Country }.Where<string>(s => !string.IsNullOrWhiteSpace(s)));

			return !string.IsNullOrEmpty(issuer);
		}
		/// <summary>
		/// Returns the licence data exactly as loaded; nothing is sent to the meter.
		/// </summary>
		public virtual SentinelDongleInfo ReadDongleInfo()
		{
			SentinelDongleInfo info = new SentinelLoader().GetLicenseData();
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			LogMethod?.Invoke(nid, method, thread);
			return info;
		}

		/// <summary>Read information about calibration administrated by calibration software.</summary>
		/// <returns></returns>
		public virtual bool ReadCalibrationInfo()
		{
			// Finds the calibration cells through the device-specific GetCellInfo; the base class
			// returns null there, so only derived classes get past the first check. Each cell must
			// read and carry the expected page type, and the issuer is read only after the year.
			bool success = false;

			Version version = (null == SoftwareVersion) ? new Version(0, 0, 0) : SoftwareVersion;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LogMethod?.Invoke(nid,method,thread);
			LogInfo?.Invoke($"{nid} - ({method.DeclaringType.Name}.{method.Name}) : Read Calibration Info using " + 
				((null==SoftwareVersion) ? "default matrix" : $"matrix {version}"), null, method, thread);
			CellInfo info = GetCellInfo(EnumCellInfo.CalibrationYear);
			if (null != info)
			{
				byte row, column, type;
				// The static boundary check of index pages is turned off only for the year read
				// and set back to its previous value right after, since the flag is shared by
				// every page.
				bool enableBoundaryCheck = PageTypeDefinition.index_pagetyp.EnableBoundaryCheck;
				success = true;
				if (success)
				{
					row = info.Row;
					column = info.Column;
					type = info.TypeId;
					// A new CalibrationInfo replaces the old one before reading, so a failed read
					// leaves it partly filled, while a NoPage in the year cell sets it to null.
					Calibration = new CalibrationInfo();
					PageTypeDefinition.index_pagetyp.EnableBoundaryCheck = false;
					success = ReadPage(row, column, out PageTypeDefinition.Page page, $"Read calibration year, cell 'Pb' [{row:D02}|{column:D02}]") && type == page?.PageTypeId;
					PageTypeDefinition.index_pagetyp.EnableBoundaryCheck = enableBoundaryCheck;
					if (success)
					{
						Calibration.YearFrom = page.ObjectValue.ToString();
						info = GetCellInfo(EnumCellInfo.CalibrationIssuer);
						success = success && (null != info);
						if (success)
						{
							row = info.Row;
							column = info.Column;
							type = info.TypeId;
							success = ReadPage(row, column, out page, $"Read calibration issuer, cell 'Marke' [{row:D02}|{column:D02}]") && type == page?.PageTypeId;
							if (success)
							{
								Calibration.IssuerId = page.ObjectValue.ToString();
							}
						}
						else
						{
							LastErrorMessage = $"No info available where to find calibration issuer in matrix for version {version}.";
						}
					}
					else if (page is NoPage)
					{
						Calibration = null;
					}
					else
					{
						LastErrorMessage = $"Failed to read calibration year from cell [{row:D02}|{column:D02}].";
					}
				}
				else
				{
					LastErrorMessage = $"No info available where to find calibration year in matrix for version {version}.";
				}
			}
			else
			{
				LastErrorMessage = $"No info available where to find calibration data in matrix for version {version}.";
			}
			if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
			{
				LogError?.Invoke(LastErrorMessage, method, thread);
			}
			return success;
		}

		/// <summary>Read list of available heat carriers</summary>
		/// <param name="fluids">Receives the list of available heat carriers.</param>
		/// <returns></returns>
		public virtual bool ReadFluids(out string[] fluids, bool suppressReadError = false)
		{
			// Reads the heat-carrier list cell found through GetCellInfo. The page must have the
			// expected type, and that type must be 66 for the page to be cast to ListPage;
			// suppressReadError only silences the message for a failed read, not for a wrong type
			// or missing cell info.
			bool success = false;

			Version version = (null == SoftwareVersion) ? new Version(0, 0, 0) : SoftwareVersion;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LogMethod?.Invoke(nid, method, thread);
			LogInfo?.Invoke($"{nid} - ({method.DeclaringType.Name}.{method.Name}) : Read Fluid Info using " +
				((null == SoftwareVersion) ? "default matrix" : $"matrix {version}"), null, method, thread);
			fluids = null;
			CellInfo info = GetCellInfo(EnumCellInfo.HeatCarrier);
			if (null != info)
			{
				byte row, column, type;
				success = true;
				if (success)
				{
					row = info.Row;
					column = info.Column;
					type = info.TypeId;
					// The type check is part of success, so a page of another type counts as a
					// failed read.
					success = ReadPage(row, column, out PageTypeDefinition.Page page, $"Read heat carrier list, cell 'Med' [{row:D02}|{column:D02}]") && type == page?.PageTypeId;
					if (success)
					{
						success = 66 == type;
						if (success)
						{   // List
							ListPage pg = (ListPage)page;
							fluids = pg.IdentifierList;
						}
						else
						{
							LastErrorMessage = $"Heat carrier cell has wrong type: " + page.Overview;
						}
					}
					else
					{
						if (!suppressReadError)
						{
							LastErrorMessage = $"Failed to read heat carrier list from cell [{row:D02}|{column:D02}].";
						}
					}
				}
				else
				{
					LastErrorMessage = $"No info available where to find heat carrier in matrix for version {version}.";
				}
			}
			else
			{
				LastErrorMessage = $"No info available where to find heat carrier in matrix for version {version}.";
			}
			if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
			{
				LogError?.Invoke(LastErrorMessage, method, thread);
			}
			return success;
		}
		#region Read and write cells and pages

		/// <summary>
		/// Reads one matrix cell with the low-level read command, using Addressing and
		/// GetAddress(); answer is the whole response frame, which ReadPage hands to Page.Factory.
		/// </summary>
		public virtual bool ReadCell(byte row, byte column, out byte[] answer, string comment = null)
		{
			bool success = false;
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";

			LogMethod?.Invoke(nid + " - " + comment, method, thread);
			LogInfo?.Invoke($"{nid} - ({method.DeclaringType.Name}.{method.Name}) Read cell [{row:D02}|{column:D02}]", null, method, thread);
			answer = null;
			success = SendRequest(GetTelegram_ReadCell(Addressing, GetAddress(), row, column), out answer, (String.IsNullOrEmpty(comment) ? $"Read cell [{row:D02}|{column:D02}]" : comment));
			return success;
		}

		/// <summary>
		/// Turns the cell answer into a page object; true only means the request succeeded, not
		/// that the page is of a useful type, so callers check for NoPage.
		/// </summary>
		public virtual bool ReadPage(byte row, byte column, out PageTypeDefinition.Page page, string comment = null)
		{
			bool success = false;
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LogMethod?.Invoke(nid + " - " + comment, method, thread);
			page = null;

			if (ReadCell(row, column, out byte[] data, (String.IsNullOrEmpty(comment) ? $"Read page [{row:D02}|{column:D02}]" : comment)))
			{
				// Page.Factory picks the page type from the full answer bytes.
				page = PageTypeDefinition.Page.Factory(data);
				success = true;
			}
			return success;
		}

		/// <summary>
		/// Reads column 0 of every row from lastLine down to 0. Rows with a non-empty identifier
		/// are added as (row, upper-cased then CamelCase name) in descending row order; empty rows
		/// and NoPage reach only the callback, with an empty name, and rows that fail to read reach
		/// neither.
		/// </summary>
		public virtual List<Tuple<byte, string>> ReadInfoPages(byte lastLine, Handler_CategoryRead callback = null)
		{
			List<Tuple<byte, string>> result = null;
			Version version = (null == SoftwareVersion) ? new Version(0, 0, 0) : SoftwareVersion;
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LogMethod?.Invoke(nid, method, thread);
			LastException = null;
			LastErrorMessage = "";
			if (null != LogInfo)
			{
				LogMethod?.Invoke("Read menu items", method, thread);
			}
			result = new List<Tuple<byte, string>>();
			// An int cursor lets the loop stop after row 0; a byte cursor would wrap to 255 and
			// never end.
			for (int cursor = lastLine; 0 <= cursor; cursor--)
			{
				byte row = (byte)cursor;
				if (ReadPage(row, 0, out PageTypeDefinition.Page page, $"Read InfoPage, cell [{row:D02}|00]"))
				{
					if (null != page && !string.IsNullOrEmpty(page.Identifier) && !(page is NoPage))
					{
						string strPage = page.Identifier.ToUpper().CamelCase();
						Tuple<byte, string> cat = new Tuple<byte, string>(row, strPage);
						result.Add(cat);
						callback?.Invoke(cat);
					}
					else
					{
						callback?.Invoke(new Tuple<byte, string>(row, ""));
					}
				}
				else
				{
					if (null != LogError)
					{
						string message = $"Failed to read InfoPage, cell [{row:D02}|00]";
						LogError?.Invoke(message, method, thread);
					}
				}
			}
			return result;
		}


		#endregion Read and write cells and pages

		#region Low level commands

		/// <summary>
		/// Sends the lock-level command, then checks it by reading page [0|0] up to three times
		/// with 120 ms pauses between tries, at most 240 ms of waiting. A call with only
		/// targetLevel binds to this overload, not the one below, because C# prefers the candidate
		/// that needs no default argument.
		/// </summary>
		public virtual bool SetAccessLockLevel(PageTypeDefinition.EnumLockLevel targetLevel)
		{
			string strComment = $"Set Access to '{targetLevel}'";
			bool success = false; ;

			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LogMethod?.Invoke(nid + " - " + strComment, method, thread);
			// Uses the primary-addressing overload with GetAddress(), which for Primary, Secondary
			// and PointToPoint yields the same address byte as the current Addressing.
			byte[] telegram = GetLowLevelTelegram(GetAddress(), (byte)LowLevel_SetLockLevel, new Byte[] { new Byte((byte)targetLevel) });
			byte[] answer;
			if (SendRequest(telegram, out answer, strComment))
			{
				PageTypeDefinition.EnumLockLevel level = PageTypeDefinition.EnumLockLevel.Invalid;
				bool readLvlSuccess = false;
				// A read that fails or returns another level is retried; the last try is not
				// followed by a pause.
				for (int i = 0; i < 3; i++)
				{
					if (ReadAccessLevel(out level))
					{
						readLvlSuccess = true;
						if (level == targetLevel)
						{
							success = true;
							break;
						}
					}
					if (i < 2)
					{
						System.Threading.Thread.Sleep(120);
					}
				}

				if (!success)
				{
					if (readLvlSuccess)
					{
						// When reads worked but never matched, the last level read is named.
						LastErrorMessage = $"Failed to set level '{targetLevel}'. Current level is '{level}'.";
					}
					else
					{
						LastErrorMessage = String.IsNullOrEmpty(LastErrorMessage) ? $"Failed to verify level '{targetLevel}' after command." : LastErrorMessage;
					}
				}
			}
			else
			{
				success = false;
			}
			LogVerbose?.Invoke(strComment + ": " + (success ? "Ok" : "Failed"), method, thread);
			return success;
		}

		/// <summary>
		/// Routes to the stepwise helpers; current tells them where to start climbing, and Invalid
		/// makes them start from Service. Any other target returns false.
		/// </summary>
		public virtual bool SetAccessLockLevel(PageTypeDefinition.EnumLockLevel targetLevel, PageTypeDefinition.EnumLockLevel current = PageTypeDefinition.EnumLockLevel.Invalid)
		{
			bool success = false;
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LogMethod?.Invoke(nid,method,thread);

			switch (targetLevel)
			{
				case PageTypeDefinition.EnumLockLevel.Production:
					success = SetAccessLevelProduction(current);
					break;
				case PageTypeDefinition.EnumLockLevel.Program:
					success = SetAccessLevelProgram(current);
					break;
				case PageTypeDefinition.EnumLockLevel.Service:
					success = SetAccessLevelService();
					break;
				case PageTypeDefinition.EnumLockLevel.User:
					success = SetAccessLevelUser();
					break;
				default:
					break;
			}
			return success;
		}

		public virtual bool SetAccessLevelUser()
		{
			return SetAccessLockLevel(PageTypeDefinition.EnumLockLevel.User);
		}
		public virtual bool SetAccessLevelService()
		{
			return SetAccessLockLevel(PageTypeDefinition.EnumLockLevel.Service);
		}

		/// <summary>
		/// Moves to Program by the shortest chain from current: Production and Service switch
		/// directly, Program is already there, and User, Invalid or any other value first go to
		/// Service and then to Program.
		/// </summary>
		public virtual bool SetAccessLevelProgram(PageTypeDefinition.EnumLockLevel current = PageTypeDefinition.EnumLockLevel.Invalid)
		{
			bool success = false;

			switch (current)
			{
				case PageTypeDefinition.EnumLockLevel.Production:
					success = SetAccessLockLevel(PageTypeDefinition.EnumLockLevel.Program);
					break;
				case PageTypeDefinition.EnumLockLevel.Program:
					success = true;
					break;
				case PageTypeDefinition.EnumLockLevel.Service:
					success = SetAccessLockLevel(PageTypeDefinition.EnumLockLevel.Program);
					break;
				case PageTypeDefinition.EnumLockLevel.User:
				default:
					success = SetAccessLevelService() && SetAccessLevelProgram(PageTypeDefinition.EnumLockLevel.Service);
					break;
			}

			return success;
		}

		/// <summary>
		/// Production is reached through Program, and Program through Service. From User or Invalid
		/// three verified lock-level commands go out, Service, Program, Production; from Service
		/// two, and from Program one.
		/// </summary>
		public virtual bool SetAccessLevelProduction(PageTypeDefinition.EnumLockLevel current = PageTypeDefinition.EnumLockLevel.Invalid)
		{
			bool success = false;
			switch (current)
			{
				case PageTypeDefinition.EnumLockLevel.Production:
					success = true;
					break;
				case PageTypeDefinition.EnumLockLevel.Program:
					success = SetAccessLockLevel(PageTypeDefinition.EnumLockLevel.Production);
					break;
				case PageTypeDefinition.EnumLockLevel.Service:
					success = SetAccessLevelProgram(PageTypeDefinition.EnumLockLevel.Service) && SetAccessLevelProduction(PageTypeDefinition.EnumLockLevel.Program);
					break;
				case PageTypeDefinition.EnumLockLevel.Invalid:
				case PageTypeDefinition.EnumLockLevel.User:
				default:
					success = SetAccessLevelService() && SetAccessLevelProduction(PageTypeDefinition.EnumLockLevel.Service);
					break;
			}
			return success;
		}

		#region Low level commands with key numbers

		/// <summary>
		/// Switches the glycol option at Production level. With restoreAccessLevel the current
		/// level is read first, used as the climbing start and set back directly afterwards;
		/// without it the climb starts as from Invalid and the device stays at Production.
		/// </summary>
		public virtual bool SetOptionFluid(bool enabled, bool restoreAccessLevel)
		{
			bool success = true;
			var currentAccessLevel = PageTypeDefinition.EnumLockLevel.Invalid;
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LogMethod?.Invoke(nid,method,thread);
			LogInfo?.Invoke($"{nid} - ({method.DeclaringType.Name}.{method.Name}) : Set Option Fluid and {(restoreAccessLevel? "" : "don't")} restore lock level.", null, method, thread);
			if (restoreAccessLevel)
			{
				// A failed read skips the climb and the command, but the level restore below is
				// still attempted.
				success = ReadAccessLevel(out currentAccessLevel);
			}
			success = success && SetAccessLevelProduction(currentAccessLevel);
			if (success)
			{ // Implements CR 000603.
				// The payload is 1 for glycol and 0 for water, and the command must be
				// acknowledged.
				success = SendCommand(GetLowLevelTelegram(GetAddress(), (byte)LowLevel_SetOptionFluid, new Byte[] { new Byte((byte)(enabled ? 1 : 0)) }), "Set the heat transfer medium to " + (enabled ? "glycol" : "water"));
			}
			if (restoreAccessLevel)
			{
				// The restore runs even when the option failed, and a failed restore makes the
				// overall result false.
				if (!SetAccessLockLevel(currentAccessLevel))
				{// reset access level
					if (success)
					{
						LastErrorMessage = $"The heat transfer medium was set to " +
							(enabled ? "glycol" : "water") + ", but the previous access level could not be restored.";
					}
					else
					{
						LastErrorMessage = $"The heat transfer medium could not be set to " +
							(enabled ? "glycol" : "water") + ", just as the previous access level was not restored.";
					}
					success = false;
				}
			}
			if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
			{
				LogError?.Invoke(LastErrorMessage, method, thread);
			}
			return success;
		}

		/// <summary>
		/// Sends the fluid option byte, 0 for index 0 and 1 for any other index. For a non-zero
		/// index it then reads the list cell at FluidCoordinates, sets its value to fluidIndex and
		/// writes it back, and success depends on that write.
		/// </summary>
		public virtual bool SetFluid(byte fluidIndex)
		{
			bool success = false;
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LastErrorMessage = "";
			LastException = null;
			LogMethod?.Invoke(nid,method,thread);
			string comment = $"Set option fluid (heat carrier is " + (fluidIndex == 0 ? "water" : "glycol") + ").";
			LogInfo?.Invoke(comment, null, method, thread);

			Byte[] fluid = new Byte[] { new Byte(fluidIndex == 0 ? (byte)0 : (byte)1) };
			byte[] telegram = GetLowLevelTelegram(Addressing, PrimaryAddress, (byte)LowLevel_SetOptionFluid, fluid);
			LogVerbose?.Invoke("Set option fluid telegram [" + Byte.ToHex(telegram, " ") + "]", method, thread);
			if (SendRequest(telegram, out byte[] answer, comment))
			{
				// Implements CR 000603.
				if (0 < fluidIndex)
				{   // If it is Glycol, special addresses need to be written.

					//To be sure lets evaluate the device response.
					comment = $"Read cell [ {FluidCoordinates.Item1:D2} | {FluidCoordinates.Item2:D2} ] (fluid)";
					LogVerbose?.Invoke(comment, method, thread);
					// Reads the list cell to get a page object that WriteCell can send back with
					// the new index.
					if (ReadCell(FluidCoordinates.Item1, FluidCoordinates.Item2, out answer, comment))
					{
						PageTypeDefinition.Page page = PageTypeDefinition.Page.Factory(answer);
						// Both log events receive the option telegram sent earlier, not the cell
						// read telegram.
						LogMBusRequestEvent?.Invoke(telegram, comment);

						comment = $"Read cell [ {FluidCoordinates.Item1:D2} | {FluidCoordinates.Item2:D2} ] Config - MED";
						LogMBusResponseEvent?.Invoke(answer, comment);
						if (page is ListPage)
						{
							ListPage list = (ListPage)page;
							// The caller's fluidIndex is written as list index, so an index above
							// 1 is stored in the cell while the option byte stays 1.
							list.SetValue(fluidIndex);
							if (WriteCell(page))
							{
								comment = $"Write cell [ {FluidCoordinates.Item1:D2} | {FluidCoordinates.Item2:D2} ], low level command is '{fluid}' to set fluid to '{fluidIndex}'";
								LogMBusRequestEvent?.Invoke(telegram, comment);
								success = true;
							}
						}
						else
						{
							LastErrorMessage = $"Failed to read cell [ {FluidCoordinates.Item1:D2} | {FluidCoordinates.Item2:D2} ] Config - MED";
						}
					}
				}
				else
				{
					success = true;
				}
			}
			else
			{
				// Wraps the send error and points at the Production level this command needs.
				LastErrorMessage = $"Failed to set option fluid :\n{LastErrorMessage}" + "\nPlease check current access level (must be 'Production').";
				if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
				{
					LogError?.Invoke(LastErrorMessage, method, thread);
				}
			}
			return success;
		}

		/// <summary>Sets calibration issuer and period. Ensures necessary authorization level.</summary>
		/// <param name="period">Calibration period in years. (0..255)</param>
		/// <param name="issuerID">Last three letters of VelnefenST oder code; has to fit calibration seal requirements, which will not be checked here.</param>
		/// <param name="restoreAccessLevel">True, if system shall try to restore the access level before this method was called.</param>
		/// <returns>True, if seal and possibly access level could be set.</returns>
		public virtual bool SetCalibration(byte period, string issuerID, bool restoreAccessLevel = true)
		{
			// Uses the current calendar year as start year.
			return SetCalibration(DateTime.Now.Year, period, issuerID, restoreAccessLevel);
		}

		/// <summary>Sets calibration issuer and period. Ensures necessary authorization level.</summary>
		/// <param name="year">Calibration year.</param>
		/// <param name="period">Calibration period in years, usually 6 years.</param>
		/// <param name="issuerID">3rd ID of MbusManufacturerID.</param>
		/// <param name="restoreAccessLevel">True, if system shall try to restore the access level before this method was called.</param>
		/// <returns>True, if seal and possibly access level could be set.</returns>
		public virtual bool SetCalibration(int year, byte period, string issuerID, bool restoreAccessLevel = true)
		{
			// Encodes the start year, the end year year + period and the issuer into a six-byte
			// payload and sends it as the calibration low-level command, which must be
			// acknowledged.
			bool success = true;
			var oldAccessLevel = PageTypeDefinition.EnumLockLevel.Invalid;
			string strCalibration = $"[{year} - {year + period}]";
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LastErrorMessage = "";
			LastException = null;
			LogMethod?.Invoke(nid,method,thread);
			LogVerbose?.Invoke("Set calibration seal and " + (restoreAccessLevel ? "" : "don't") + " restore lock level.", method, thread);

			if (success)
			{
				Byte[] data = new Byte[6];
				string strProcedure = "";
				if( 0 != period )
				{
				}
				string strComment = $"Set calibration seal [{year} - {year + period}] by '{issuerID}' : ";

				// Implements CR 000617.
				MBus.EncodeCalibrationPeriod(data, 0, (int)year, (int)(year + period));

				// The period is written from offset 0 and the issuer code from offset 4 of the
				// same buffer.
				MBus.EncodeCalibrationLaboratory(data, 4, issuerID);

				success = SendCommand(GetLowLevelTelegram(GetAddress(), (byte)LowLevel_SetCalibration, data), strComment);
			}
			if (restoreAccessLevel)
			{   // reset access level
				if (PageTypeDefinition.EnumLockLevel.Service == oldAccessLevel)
				{
					if (!SetAccessLockLevel(oldAccessLevel, PageTypeDefinition.EnumLockLevel.User))
					{
						if (success)
						{
							LastErrorMessage = $"The calibration seal has been set to {strCalibration} by '{issuerID}', but the previous access level could not be restored.";
						}
						else
						{
							LastErrorMessage = $"The calibration seal could not be set to {strCalibration} by '{issuerID}', just as the previous access level was not restored.";
						}
						success = false;
					}
				}
				else
				{
					if (PageTypeDefinition.EnumLockLevel.Program == oldAccessLevel || PageTypeDefinition.EnumLockLevel.Production == oldAccessLevel)
					{
						LastErrorMessage = $"The previous access level ({oldAccessLevel}) has not been restored, because it would brake calibration seal ({strCalibration} by '{issuerID}').";
					}
				}
			}

			if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
			{
				LogError?.Invoke(LastErrorMessage, method, thread);
			}
			return success;
		}

		/// <summary>
		/// Builds but does not send the scratchpad telegram for the current address; the result is
		/// meant for SetScratchpad(byte[], string).
		/// </summary>
		public virtual byte[] SetScratchpad(string text)
		{
			return SetScratchpad(Addressing, GetAddress(), text);
		}

		/// <summary>
		/// Returns null when MBus.EncodeString cannot encode the text.
		/// </summary>
		public virtual byte[] SetScratchpad(MBus.EnumConnectionType addressing, Byte address, string text)
		{
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
			byte[] telegram = null;
			string comment = "Set scratchpad text = '" + text + "'.";

			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			LogMethod?.Invoke(nid, method, thread);

			LogMethod?.Invoke(comment, method, thread);
			// The first three bytes are the same ones ExtractScratchpad searches for in an answer.
			Byte[] data = new Byte[250];
			data[0] = new Byte(0x0D);
			data[1] = new Byte(0xFD);  // DIF & VIF extension
			data[2] = new Byte(0x11);

			if (MBus.EncodeString(ref data, 3, text))
			{
				LogVerbose?.Invoke("Set scratchpad command : " + Byte.ToHex(data, 0, -1), method, thread);
				// Sent with the default CI of parametrization plus mode bit.
				telegram = GetHighLevelTelegram(addressing, address, data);
			}

			if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
			{
				LogError?.Invoke(LastErrorMessage, method, thread);
			}
			return telegram;
		}

		/// <summary>
		/// Sends a telegram built by SetScratchpad(string); text only appears in log messages. A
		/// null or empty telegram returns false without sending.
		/// </summary>
		public virtual bool SetScratchpad(byte[] telegram, string text = "")
		{
			bool success = false;
			string comment = "Set scratchpad text = '" + text + "'.";

			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LogMethod?.Invoke(nid,method,thread);

			LogMethod?.Invoke(comment, method, thread);

			if (null != telegram && 0 < telegram.Length)
			{
				LogVerbose?.Invoke("Set scratchpad command : " + Byte.ToHex(telegram, " "), method, thread);
				success = SendRequest(telegram, out byte[] answer, comment);
			}

			if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
			{
				LogError?.Invoke(LastErrorMessage, method, thread);
			}
			return success;
		}

		/// <summary>
		/// Addresses the device at the point-to-point address, not at PrimaryAddress.
		/// </summary>
		public virtual bool SetPrimaryAddress(byte newAddress)
		{
			return SetPrimaryAddress((byte)MBus.PointToPoint_Address, newAddress);
		}
		/// <summary>
		/// On success PrimaryAddress is changed in place to newAddress; Addressing is left as it
		/// is.
		/// </summary>
		public virtual bool SetPrimaryAddress(byte primaryAddress, byte newAddress)
		{
			bool success = false;
			string comment = $"Set M-Bus primary address = {newAddress}.";

			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LogMethod?.Invoke(nid,method,thread);
			LogMethod?.Invoke(comment, method, thread);

			byte[] telegram = MBus.GetTelegram_SetPrimaryAddress(primaryAddress, newAddress);

			LogVerbose?.Invoke("Set M-Bus primary address telegram : " + Byte.ToHex(telegram, " "), method, thread);
			success = SendRequest(telegram, out byte[] answer, comment);
			if (success)
			{
				PrimaryAddress.FromInt(newAddress);
			}
			if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
			{
				LogError?.Invoke(LastErrorMessage, method, thread);
			}
			return success;
		}

		/// <summary>
		/// Sends to the current address; on success only SecondaryAddress changes, and Addressing
		/// stays as it was.
		/// </summary>
		public virtual bool SetSecondaryAddress(uint newAddress)
		{
			bool success = false;
			string comment = $"Set M-Bus secondary address = {newAddress}.";

			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LogMethod?.Invoke(nid,method,thread);
			LogMethod?.Invoke(comment, method, thread);

			byte[] telegram = MBus.GetTelegram_SetSecondaryAddress((byte)GetAddress(), newAddress);

			LogVerbose?.Invoke("Set M-Bus secondary address telegram : " + Byte.ToHex(telegram, " "), method, thread);
			success = SendRequest(telegram, out byte[] answer, comment);
			if (success)
			{
				SecondaryAddress = newAddress;
			}
			if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
			{
				LogError?.Invoke(LastErrorMessage, method, thread);
			}
			return success;
		}

		/// <summary>
		/// Selects the device on the bus by secondary address together with the Manufacturer,
		/// VersionByte and Medium read by ReadDeviceInfo, so that read must come first. A negative
		/// argument, the default -1, means use SecondaryAddress. Success needs an answer whose
		/// first byte is the acknowledge, and afterwards every call uses secondary addressing.
		/// </summary>
		public virtual bool SelectDevice(int secondaryAddress=-1)
		{
			bool success = false;
			uint tgtSecondaryAddress = ( 0 <= secondaryAddress ) ? (uint)secondaryAddress : SecondaryAddress;
			string comment = $"Select device by M-Bus secondary address = {tgtSecondaryAddress}.";

			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LogMethod?.Invoke(nid,method,thread);
			LogInfo?.Invoke($"{nid} - ({method.DeclaringType.Name}.{method.Name}) : {comment}", null, method, thread);

			System.Diagnostics.Debug.Assert(null != VersionByte);
			System.Diagnostics.Debug.Assert(null!= Medium);

			if (null != VersionByte && null != Medium && 3 == Manufacturer?.Length)
			{
				Byte[] telegram = MBus.GetTelegram_UseSecondaryAddress(tgtSecondaryAddress, Manufacturer, (byte)VersionByte, (byte)Medium);
				LogMethod?.Invoke($"Select secondary address {secondaryAddress}, manufacturer='{Manufacturer}', version={Byte.ToHex(VersionByte)}('{DeviceTypes[(byte)VersionByte]}'), medium={Byte.ToHex(Medium)}", method, thread);
				LogVerbose?.Invoke("Telegram = [" + Byte.ToHex(telegram, 0, -1) + "]", method, thread);
				// The telegram arrives as Byte[] and is converted to plain bytes for sending.
				if ( SendRequest(Byte.Array(telegram, 0, -1, false), out byte[] answer, comment) ) 
				{ // On success in Response there is an acknowledge character = 0xE5
					success = 0 < answer?.Length && (byte)MBus.OK == answer[0];
				}
				else
				{
					success = false;
				}
				if (success)
				{
					// Direct all upcoming commands to the selected secondary address.
					Addressing = MBus.EnumConnectionType.Secondary;
				}
			}
			else
			{
				// Names each precondition with its state, e.g. "VersionByte is OK, Medium is OK,
				// Manufacturer ID must have 3 characters".
				LastErrorMessage =
				  ((null == VersionByte) ? "VersionByte must not be NULL" : "VersionByte is OK") + ", " +
				  ((null == Medium) ? "Medium must not be NULL" : "Medium is OK") + ", " +
				  ((3 != Manufacturer?.Length) ? "Manufacturer ID must have 3 characters" : "Manufacturer ID is OK");
			}
			if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
			{
				LogError?.Invoke(LastErrorMessage, method, thread);
			}
			return success;
		}

		/// <summary>
		/// Writes a page back using its MBusWriteData; a null page returns false without sending.
		/// Success needs the first payload byte of the answer to be the acknowledge.
		/// </summary>
		public virtual bool WriteCell(PageTypeDefinition.Page page)
		{
			bool success = false;

			if (null != page)
			{
				Byte[] data = page.MBusWriteData;
				// Uses the primary-addressing overload with GetAddress(), as SetAccessLockLevel
				// does.
				byte[] telegram = GetLowLevelTelegram(GetAddress(), (byte)LowLevel_Write, data);
				Thread thread = Thread.CurrentThread;
				int threadID = thread.ManagedThreadId;
				string nid = $"[Thread {threadID:D2}]";
				System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

				LogMethod?.Invoke(nid,method,thread);
				string strComment = $"Write page [{page.Row:D02}|{page.Column:D02}]";
				LogInfo?.Invoke($"{nid} - ({method.DeclaringType.Name}.{method.Name}) : {strComment} Data : " + Byte.ToHex(data, 0, -1), null, method, thread);
				LogInfo?.Invoke("Telegram : " + Byte.ToHex(telegram, " "), null, method, thread);
				if (SendRequest(telegram, out byte[] answer, strComment))
				{
					data = MBus.GetPayload(answer);
					if (null != data)
					{
						success = MBus.OK == data[0]; // On success in Response there is an acknowledge character = 0xE5
					}
				}
			}
			
			return success;
		}

		/// <summary>
		/// Sends the password bytes with the RW UID low-level command and copies the 12 answer
		/// bytes at offsets 21 to 32 into UID, so the answer must be at least 33 bytes long.
		/// </summary>
		public virtual bool ReadRWUID(byte[] key_password, out byte[] UID)
		{
			bool success = false;
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LastErrorMessage = "";
			LastException = null;
			UID = null;
			LogMethod?.Invoke(nid, method, thread);
			string comment = "Read UID of RW";
			LogInfo?.Invoke(comment, null, method, thread);

			// Read the UID for the seal/lock state and the password from the current access level
			Byte[] data = key_password.Select(b => new Byte(b)).ToArray();
			// The password goes out as the data bytes after the command byte.
			byte[] telegram = GetLowLevelTelegram(Addressing, PrimaryAddress, (byte)LowLevel_ReadRWUID, data);

			if (SendRequest(telegram, out byte[] answer, comment))
			{
				UID = new byte[12];
				System.Buffer.BlockCopy(answer, 21, UID, 0, 12);
				success = true;
			}
			else
			{
				LastErrorMessage = $"Failed to read RW UID :\n{LastErrorMessage}" + "\nPlease check current access level (must be 'Production').";
				if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
				{
					LogError?.Invoke(LastErrorMessage, method, thread);
				}
			}
			return success;
		}
		/// <summary>
		/// Sends the password with the same command code as ReadRWUID; success needs the first
		/// answer byte to be the acknowledge.
		/// </summary>
		public virtual bool RemoveSealLock(Byte[] password)
		{
			bool success = false;
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LastErrorMessage = "";
			LastException = null;
			LogMethod?.Invoke(nid,method,thread);
			string comment = "Remove seal lock";
			LogInfo?.Invoke(comment, null, method, thread);

			// Remove the seal lock
			byte[] telegram = GetLowLevelTelegram(Addressing, PrimaryAddress, (byte)LowLevel_ReadRWUID, password);
			if (SendRequest(telegram, out byte[] answer, comment))
			{
				if ((byte)MBus.OK == answer[0]) // Acknowledge character 0xE5.
				{
					success = true;
				}
			}
			else
			{
				LastErrorMessage = $"Failed to read RW UID :\n{LastErrorMessage}" + "\nPlease check current access level (must be 'Production').";
				if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
				{
					LogError?.Invoke(LastErrorMessage, method, thread);
				}
			}
			return success;
		}
		public virtual bool DoCounterReset()
		{
			bool success = false;
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LastErrorMessage = "";
			LastException = null;
			LogMethod?.Invoke(nid,method,thread);
			string comment = "Counter reset";
			LogInfo?.Invoke(comment, null, method, thread);

			// Always builds the telegram for point-to-point addressing, whatever Addressing is, so
			// a null primary address is fine here.
			byte[] telegram = VelnefenST.GetTelegram_CounterReset(MBus.EnumConnectionType.PointToPoint, null);
			LogVerbose?.Invoke("Counter reset: [" + Byte.ToHex(telegram, " ") + "]", method, thread);

			if (SendRequest(telegram, out byte[] answer, comment))
			{
				success = true;
			}
			else
			{
				LastErrorMessage = $"Failed do counter reset :\n{LastErrorMessage}";
				if (null != LogError && !String.IsNullOrEmpty(LastErrorMessage))
				{
					LogError?.Invoke(LastErrorMessage, method, thread);
				}
			}
			return success;
		}

		/// <summary>
		/// Compares the seal-year cell [4|9] and the issuer cell [4|10] with the expected values as
		/// exact strings, then requires cell [1|12] to hold no value. Any failed read, a NoPage
		/// year or a mismatch gives false.
		/// </summary>
		public virtual bool CheckCalibration(int year, string issuerID)
		{
			bool success = true;
			var oldAccessLevel = PageTypeDefinition.EnumLockLevel.Invalid;
			Thread thread = Thread.CurrentThread;
			int threadID = thread.ManagedThreadId;
			string nid = $"[Thread {threadID:D2}]";
			System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

			LogMethod?.Invoke(nid,method,thread);
			string comment = "Check calibration";
			LogInfo?.Invoke(comment, null, method, thread);
			CalibrationInfo infos = new CalibrationInfo();
			byte row = 4;       // Cell 'Seal year'
			byte column = 9;

			// The comment variable is overwritten with each read's description, which goes to the
			// command log.
			success = ReadPage( row, column , out PageTypeDefinition.Page page ,
				comment = $"Read calibration year, cell 'Pb' [{row:D02}|{column:D02}]" );
			// An empty seal-year cell matches no calibration year, so the check fails.
			success = success && !(page is NoPage);
			if (success)
			{
				if (success)
				{
					infos.YearFrom = page.ObjectValue.ToString();
					row = 4;        // Cell 'Marke'
					column = 10;
					success = ReadPage(row, column, out page,
						comment = $"Read calibration issuer, cell 'Pb' [{row:D02}|{column:D02}]");
					if (success)
					{
							infos.IssuerId = page.ObjectValue.ToString();
						if (success)
						{
							// year is compared through ToString, so the cell must hold the same
							// digits as given, and the issuer comparison is case-sensitive.
							if (infos.YearFrom != year.ToString() || infos.IssuerId != issuerID)
							{
								success = false;
							}
						}
					}
				}
				if (success)
				{
					row = 1;    // Fehlmenge
					column = 12;
					success = ReadPage(row, column, out page,
						comment = $"Read seal error, cell 'Pb' [{row:D02}|{column:D02}]");
					if (success)
					{
						// A non-null value in cell [1|12] fails the check.
						if (null != page.ObjectValue) success = false;
					}
				}
			}
			return success;
		}
		#endregion Low level commands with key numbers

		#endregion Low level commands

		#endregion

		#region Deviceconstants

		/// <summary>
		/// Values run on one by one from 0xC0: Mass 0xC1, Flow 0xC2, up to Tariffs 0xCC.
		/// </summary>
		public enum EnumVersionByte
		{
			Energy = 0xC0,
			Mass,
			Flow,
			Adder,
			BDE,
			VALRITIX_X50,
			Ambill,
			TGR,
			BDV,
			DTF,
			Twin_V,
			Twin_E,
			Tariffs
		}

    #endregion Deviceconstants
  }
	#endregion VelnefenST helper class
}
