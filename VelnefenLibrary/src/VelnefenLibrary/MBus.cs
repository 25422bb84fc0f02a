using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using BaseLibrary;
using ByteArray = BaseLibrary.Array;
using MBusByte = BaseLibrary.Byte;
using Byte = BaseLibrary.Byte;

namespace VelnefenLibrary
{
    /// <summary>
    /// This class contains all functionality to handle M-Bus protocol.
    /// </summary>
    public class MBus
    {
        #region MBus Constants

        /// <summary>
        /// Telegram prefix in manufacturer specific data (DIF=0x0F) to mark CF3 configuration value.
        /// </summary>
        public static readonly MBusByte MANUFACTURER_SPECIFIC_DATA = new MBusByte(0x0F);

        /// <summary>
        /// Value for control field in telegram for selecting the lower half of additional frames.
        /// </summary>
        public static readonly MBusByte MORE_RECORDS_FOLLOWING = new MBusByte(0x1F);

        /// <summary>
        /// Value for control field in telegram for selecting the upper half of additional frames.
        /// </summary>
        public static readonly MBusByte IDLE_FILLER = new MBusByte(0x2F);

        /// <summary>
        /// Value for control field in telegram for global readout request from all EOCOMS.
        /// </summary>
        public static readonly MBusByte GLOBAL_READOUT_REQUEST = new MBusByte(0x7F);

        /// <summary>
        /// Value for F-Byte, when medium "Thermal Energy" is applicable.
        /// </summary>
        public static readonly MBusByte MEDIUM_HEAT = new MBusByte(0x04);

        /// <summary>
        /// The start indication to send a short frame. Cf. [1] p. 18, para. 3.3.2
        /// </summary>
        public static readonly MBusByte SHORT_FRAME = new MBusByte((byte)MBus.EnumConstants.ShortFrame);

        /// <summary>
        /// The start indication to send a long frame. Cf. [1] p. 18, para. 3.3.3
        /// </summary>
        public static readonly MBusByte LONG_FRAME = new MBusByte((byte)MBus.EnumConstants.LongFrame);

        /// <summary>
        /// One-byte response code indicationg acknowledgement, that request was successful. Cf. [1] p. 27
        /// </summary>
        public static readonly MBusByte OK = new MBusByte((byte)MBus.EnumConstants.ResponseOk);

        /// <summary>
        /// One-byte response code indicationg acknowledgement, that request was successful.
        /// https://www.zenner.com/blog/en/vendor-specific-command
        /// </summary>
        public static readonly MBusByte OK_DEPRECATED = new MBusByte((byte)MBus.EnumConstants.ResponseOkOld);

        /// <summary>
        /// List of valid response codes indicationg acknowledgement, that request was successful. Cf. [1] p. 27
        /// </summary>
        public static readonly MBusByte[] CONFIRMATION = new MBusByte[] { OK, OK_DEPRECATED };

        /// <summary>
        /// The stop byte for the end of transmission. Cf. [1] p. 23.
        /// </summary>
        public static readonly MBusByte EOT = new MBusByte((byte)MBus.EnumConstants.EndOfTelegram);

        /// <summary>
        /// M-Bus protocol value indicating variable length for data segment. Cf. [2] part 2, para. 6.4.9, p. 32.
        /// </summary>
        public static readonly MBusByte VARIABLE_LENGTH_FIELD = new MBusByte((byte)MBus.EnumConstants.VariableLengthField);

        /// <summary>
        /// Telegram to send a NKE-byte request to C1?
        /// </summary>
        public static readonly MBusByte[] REQUEST_NKE = MBusByte.FromArray(new int[] {
            (int)MBus.EnumConstants.ShortFrame, 0x40,
        });

        /// <summary>
        /// Telegram to send a request to C3 to reply an UD2 frame.
        /// </summary>
        public static readonly MBusByte[] REQUEST_UD2 = MBusByte.FromArray(new int[] {
            (int)MBus.EnumConstants.ShortFrame, 0x5B,
        });

        /// <summary>
        /// Request to C3 to set STANDARD format. First, C3 will release this request to a later time, cf.
        /// https://www.zenner.com/blog/en/vendor-specific-command
        /// </summary>
        public static readonly MBusByte[] REQUEST_SET_STANDARD_FORMAT = null;

        /// <summary>
        /// Request to C3 to set SERVICE format
        /// </summary>
        public static readonly MBusByte[] REQUEST_SET_SERVICE_FORMAT = MBusByte.FromArray(new int[] {
            0xB0,
        });

        /// <summary>
        /// Request to C3 to set SHORT format
        /// </summary>
        public static readonly MBusByte[] REQUEST_SET_SHORT_FORMAT = MBusByte.FromArray(new int[] {
            0x05,
        });

        /// <summary>
        /// Telegram to request a Set Scratchpad
        /// </summary>
        public static readonly MBusByte[] REQUEST_SET_SCRATCHPAD = MBusByte.FromArray(new int[] {
            0x0D, 0xFD, 0x11,
        });

        /// <summary>
        /// C3 request to set secondary address
        /// </summary>
        public static readonly MBusByte[] REQUEST_SET_SECONDARY = MBusByte.FromArray(new int[] {
            0x0C, 0x79,
        });

        /// <summary>
        /// C3 request to set primary address
        /// </summary>
        public static readonly MBusByte[] REQUEST_SET_PRIMARY = MBusByte.FromArray(new int[] {
            0x01, 0x7A,
        });

        /// <summary>
        /// M-Bus magic address 254 to tell all devices listening on the same bus to respond, if they have no primary addresses assigned, cf.
        /// https://www.zenner.com/blog/en/vendor-specific-command
        /// </summary>
        public static readonly MBusByte PointToPoint_Address = new MBusByte((byte)MBus.EnumConstants.PointToPointAddress);

        /// <summary>
        /// M-Bus slave selection by secondary address, cf.
        /// https://www.zenner.com/blog/en/vendor-specific-command
        /// </summary>
        public static readonly MBusByte SlaveSelectAddress = new MBusByte((byte)MBus.EnumConstants.SlaveSelectAddress);


        /// <summary>
        /// Value: "Primary", Key: 1
        /// Value: "Secondary", Key: 2
        /// Value: "Point to Point", Key: 3
        /// Value: "Broadcast", Key: 4
        /// </summary>
        public static Dictionary<byte, string> ConnectionType { get; private set; } = new Dictionary<byte, string>()
        {
            { (byte)ToInt(MBus.EnumConnectionType.Primary), "Primary" },
            { (byte)ToInt(MBus.EnumConnectionType.Secondary), "Secondary" },
            { (byte)ToInt(MBus.EnumConnectionType.PointToPoint), "Point to Point" },
            { (byte)ToInt(MBus.EnumConnectionType.Broadcast), "Broadcast" },
        };

        #region CI Byte for OMS M-Bus Telegrams

        #region M-Bus Transfer

        /// <summary>
        /// CI Byte for resetting application. Cf. [2], page 89.
        /// </summary>
        public static readonly MBusByte CI_ApplicationReset = new MBusByte(0x50);

        /// <summary>
        /// CI Byte for writing configuration data. Cf. [2], page 83.
        /// </summary>
        public static readonly MBusByte CI_Parametrization = new MBusByte(0x51);

        /// <summary>
        /// CI Byte for slave selection. Cf. [2], page 93.
        /// </summary>
        public static readonly MBusByte CI_SlaveSelect = new MBusByte(0x52);

        /// <summary>
        /// CI Byte for writing configuration data in Big Endian Format. Cf. [2], page 83.
        /// </summary>
        public static readonly MBusByte CI_Parametrization_BigEndian = new MBusByte(0x55);

        /// <summary>
        /// CI Byte for slave selection in Big Endian Format. Cf. [2], page 93.
        /// </summary>
        public static readonly MBusByte CI_SlaveSelect_BigEndian = new MBusByte(0x56);

        /// <summary>
        /// CI Byte for changing communication speed to 300 Baud. Cf. [2], page 93.
        /// </summary>
        public static readonly MBusByte CI_SetSpeed300Baud = new MBusByte(0xB8);

        /// <summary>
        /// CI Byte for changing communication speed to 600 Baud. Cf. [2], page 93.
        /// </summary>
        public static readonly MBusByte CI_SetSpeed600Baud = new MBusByte(0xB9);

        /// <summary>
        /// CI Byte for changing communication speed to 1200 Baud. Cf. [2], page 93.
        /// </summary>
        public static readonly MBusByte CI_SetSpeed1200Baud = new MBusByte(0xBA);

        /// <summary>
        /// CI Byte for changing communication speed to 2400 Baud. Cf. [2], page 93.
        /// </summary>
        public static readonly MBusByte CI_SetSpeed2400Baud = new MBusByte(0xBB);

        /// <summary>
        /// CI Byte for changing communication speed to 4800 Baud. Cf. [2], page 93.
        /// </summary>
        public static readonly MBusByte CI_SetSpeed4800Baud = new MBusByte(0xBC);

        /// <summary>
        /// CI Byte for changing communication speed to 9600 Baud. Cf. [2], page 93.
        /// </summary>
        public static readonly MBusByte CI_SetSpeed9600Baud = new MBusByte(0xBD);

        /// <summary>
        /// CI Byte for changing communication speed to 19200 Baud. Cf. [2], page 93.
        /// </summary>
        public static readonly MBusByte CI_SetSpeed19200Baud = new MBusByte(0xBE);

        /// <summary>
        /// CI Byte for changing communication speed to 38400 Baud. Cf. [2], page 93.
        /// </summary>
        public static readonly MBusByte CI_SetSpeed38400Baud = new MBusByte(0xBF);

        #endregion M-Bus Transfer

        #region Manufacturer Specific Transfer

        /// <summary>
        /// CI Byte for reading complete RAM. Cf. [3], page 83.
        /// </summary>
        public static readonly MBusByte CI_ReadCompleteRAM = new MBusByte(0xB1);

        /// <summary>
        /// CI Byte for writing complete RAM. Cf. [3], page 85.
        /// </summary>
        public static readonly MBusByte CI_WriteCompleteRAM = new MBusByte(0xB2);

        /// <summary>
        /// CI Byte for initialising calibration test mode. Cf. [3], page 87.
        /// </summary>
        public static readonly MBusByte CI_InitCalibrationTestMode = new MBusByte(0xB3);

        /// <summary>
        /// CI Byte for reading EEPROM. Cf. [3], page 90.
        /// </summary>
        public static readonly MBusByte CI_ReadEEPROM = new MBusByte(0xB4);

        /// <summary>
        /// CI Byte for running software test. Cf. [3], page 93.
        /// </summary>
        public static readonly MBusByte CI_SoftwareTest = new MBusByte(0xB6);

        /// <summary>
        /// Little-Endian (0x00) vs. Big-Endian (0x01) flag. 0x00 by default because of:
        /// https://developer.zenner.com/blog/vendor_specific_command/M-Bus_Trace_0x85_to_0x51.png
        /// </summary>
        public static MBusByte CI_ModeBit = new MBusByte(0x00);

        #endregion Manufacturer Specific Transfer

        #endregion CI Byte for OMS M-Bus Telegrams

        #region Log Delegates Register

        /// <summary>
        /// Delegate for logging information like the content of M-Bus telegrams.
        /// </summary>
        public static LogDelegates.Information LogInfo { get; set; } = null;

        /// <summary>
        /// Delegate for logging exceptions to book trouble shooting hints. Please be aware, that no application logic
        /// is to be executed as a reaction to the logger message. This method is not to alter the program flow somehow.
        /// </summary>
        public static LogDelegates.Exception LogException { get; set; } = null;

        #endregion Log Delegates Register

        #endregion MBus Constants

        #region MBus Special Numbers

        #region RangedNamberElement

        /// <summary>
        /// RangedNumber models a telegram element, which is a integer within value limits. This can in
        /// theory be mapped with single byte, or double byte (word), or four byte (dword). The large
        /// numbers are little-endian, of course.
        /// </summary>
        public class RangedNumber
        {
            #region Properties

            /// <summary>
            /// Page this number is bound to. It may be null when the copy constructor is given
            /// null.
            /// </summary>
            public PageTypeDefinition.Page Cell;

            /// <summary>
            /// Numeric value.
            /// </summary>
            public int Value;

            /// <summary>
            /// smallest number to assign
            /// </summary>
            public int Minimum;

            /// <summary>
            /// largest number to assign
            /// </summary>
            public int Maximum;

            #endregion Properties

            #region Constructors

            /// <summary>
            /// Chains to the copy constructor with null, so Value, Minimum and Maximum all become
            /// -1 and Cell becomes null.
            /// </summary>
            private RangedNumber() : this((MBus.RangedNumber)null)
            {
            }

            /// <summary>
            /// A new element starts with Value -1 and an empty range of 0..0, so any real value has
            /// to be assigned along with its limits.
            /// </summary>
            public RangedNumber(PageTypeDefinition.Page page)
            {
                this.Cell = page;
                this.Value = -1;
                this.Minimum = 0;
                this.Maximum = 0;
            }

            /// <summary>
            /// Copies the fields of another element. A null source gives -1 for Value, Minimum and
            /// Maximum, which differs from the page constructor's 0..0 range. Cell is shared with
            /// the source, not cloned.
            /// </summary>
            public RangedNumber(MBus.RangedNumber other)
            {
                this.Cell = other?.Cell;
                this.Value = other?.Value ?? -1;
                this.Minimum = other?.Minimum ?? -1;
                this.Maximum = other?.Maximum ?? -1;
            }

            #endregion Constructors
        }

        #endregion RangedNamberElement

        #region SelectionElement

        /// <summary>
        /// Selection models a telegram element, which can assume certain textural values. The actual
        /// value maps to the index, which selects the value from the textual representation. If the
        /// telegram element is only one byte long, the mapping may work by enumeration. If the
        /// telegram element is two bytes long, or more, the index will not directly correspond to the
        /// value mapped into the telegram, which then may assume specific and not enumerated byte
        /// sequences.
        /// </summary>
        public class Selection
        {
            #region Properties

            /// <summary>
            /// Returns an empty string rather than throwing when Index is negative or past the end
            /// of Items. Items must not be null when Index is zero or more, or Items.Length throws.
            /// </summary>
            public string Text
            {
                get
                {
                    return (0 > Index) || (Index >= Items.Length) ? "" : Items[Index];
                }
            }

            /// <summary>
            /// Page this selection is bound to. It may be null when built from a null source.
            /// </summary>
            public PageTypeDefinition.Page Cell;

            /// <summary>
            /// List of textual representations of values.
            /// </summary>
            public string[] Items;

            /// <summary>
            /// Index of textual representation present in user control.
            /// </summary>
            public int Index;

            #endregion Properties

            #region Constructors

            /// <summary>
            /// Chains to the copy constructor with null, leaving Items null and Index -1.
            /// </summary>
            private Selection() : this((MBus.Selection)null)
            {
            }

            /// <summary>
            /// Items starts as null, so Text must only be read once Items is assigned or while
            /// Index stays -1.
            /// </summary>
            public Selection(PageTypeDefinition.Page page)
            {
                this.Cell = page;
                this.Items = null;
                this.Index = -1;
            }

            /// <summary>
            /// Items is shared by reference with the source selection, so a change to one array
            /// shows in both.
            /// </summary>
            public Selection(MBus.Selection other)
            {
                this.Cell = other?.Cell;
                this.Items = other?.Items;
                this.Index = other?.Index ?? -1;
            }

            #endregion Constructors
        }

        #endregion SelectionElement

        #endregion MBus Special Numbers

        #region MBus Enumerations

        /// <summary>
        /// MBus connection types. Needed to produce the correct telegram header.
        /// </summary>
        public enum EnumConnectionType
        {
            /// <summary>
            /// These ordinals run from 0, while ToInt and ConnectionType key them from 1. Convert
            /// through ToInt and ToEnumConnectionType instead of casting.
            /// </summary>
            Primary = 0,
            Secondary,
            PointToPoint,
            Broadcast,

            /// <summary>
            /// Has no mapping in ToInt, so passing it there throws.
            /// </summary>
            Unknown,
        }

        /// <summary>
        /// MBus constants.
        /// </summary>
        public enum EnumConstants : int
        {
            /// <summary>
            /// 0x10 starts a fixed five-byte short frame, and 0x68 starts a long frame whose length
            /// follows twice.
            /// </summary>
            ShortFrame = 0x10,
            LongFrame = 0x68,
            /// <summary>
            /// A single 0xE5 or 0xA2 byte is a whole telegram that acknowledges a request. IsValid,
            /// GetTelegram and GetTelegramLength accept both values.
            /// </summary>
            ResponseOk = 0xE5,
            ResponseOkOld = 0xA2,
            EndOfTelegram = 0x16,
            VariableLengthField = 0x0D,
            /// <summary>
            /// 0xFE and 0xFD are primary addresses with a special meaning, so they must not be
            /// given to a device as its own address.
            /// </summary>
            PointToPointAddress = 0xFE,
            SlaveSelectAddress = 0xFD,
            BroadcastAddress = 0xFF,
        }

        #endregion MBus Enumerations

        #region MBus Fields

        /// <summary>
        /// This field is not read or written anywhere in this class.
        /// </summary>
        private int m_SerialPort;

        /// <summary>
        /// Contains textual representation of error for last operation.
        /// </summary>
        public static string LastErrorStatic { get; set; } = null;

        /// <summary>
        /// Contains exception caught on last operation.
        /// </summary>
        public static Exception LastExceptionStatic { get; set; } = null;

        #endregion MBus Fields

        #region MBus Properties

        /// <summary>
        /// RDW = 0x00
        /// </summary>
        public static bool LittleEndian => ((int)MBus.CI_ModeBit == 0x00);

        /// <summary>
        /// EDW = 0x01
        /// </summary>
        public static bool BigEndian => !((int)MBus.CI_ModeBit == 0x00);

        /// <summary>
        /// Gets the message explaining last operation result, if failed.
        /// </summary>
        public string LastErrorMessage { get; private set; }

        /// <summary>
        /// Gets the exception caught when an error occured in last operation.
        /// </summary>
        public Exception LastException { get; private set; }

        #endregion MBus Properties

        #region MBusParserEngine: Format data telegram to present in FollowMe Serial Output panel

        /// <summary>
        /// Appends a semicolon so that successive values can be joined into one delimited line.
        /// </summary>
        public static string DataString(int value)
        {
            return String.Format("{0};", value);
        }

        #endregion MBusParserEngine: Format data telegram to present in FollowMe Serial Output panel

        #region MBus Methods

        #region MBus Pecunia non olet: We do not tax our clients based on anything, rather we tax traffic

        /// <summary>
        /// Calculating the M-Bus checksum. Cf. M-Bus Standard, Vol. 2, para. 6.4.12, p. 28.
        /// Under the assumption, that a telegram was given, we check a few more things. In any case
        /// we return a checksum, assuming that the telegram itself was complete (i. e. the last
        /// byte is not missing).
        /// </summary>
        /// <returns>
        /// Returns the checksum upon valid parameters, and zero otherwise.
        /// </returns>
        public static Byte CalculateChecksum(byte[] telegram, byte telegramLength)
        {
            // The checksum is the 8-bit wrap-around sum of the bytes from the C field up to the
            // byte before the checksum. Null or empty input returns 0 without throwing.
            Byte checksum = new Byte(0);
            // For a long frame the sum starts at index 4 and skips 68 L L 68. A short frame starts
            // at index 1, after its single start byte.
            byte offset = 4;
            if ((null != telegram) && (0 < telegram.Length))
            {
                if ((int)SHORT_FRAME == telegram[0])
                {
                    // A short frame must be exactly 5 bytes long. Any other length is set to 0 and
                    // then rejected below.
                    offset = 1;
                    telegramLength = (byte)((5 == telegramLength) ? telegramLength : 0);
                }
                else if ((int)LONG_FRAME == telegram[0])
                {
                    // Total length is 4 header bytes, plus L, plus checksum and stop byte. For
                    // example, L = 0x03 gives 9 bytes.
                    int longFrameTelegramLength = 4 + telegram[1] + 2;
                    telegramLength = (byte)((longFrameTelegramLength == (int)telegramLength) ? telegramLength : 0);
                }
                // A first byte that is neither start marker keeps the passed length, so only a
                // wrong length for a known frame type, or a length of zero, throws here.
                if (0 == telegramLength)
                {
                    throw new Exception("No M-Bus telegram [" + Byte.ToHex(telegram, " ", null) + "]");
                }
                else if ((5 < telegramLength) && (telegram[1] != telegram[2]))
                {
                    throw new Exception("Header of the M-Bus telegram is damaged.");
                }
                // Stops before the last two bytes, so the checksum slot and the stop byte are
                // never summed and may hold any value while building.
                while (offset < telegramLength - 2)
                {
                    checksum += telegram[offset++];
                }
            }
            return checksum;
        }

        /// <summary>
        /// Checks M-Bus telegram for return value.
        /// </summary>
        /// <param name="telegram">
        /// Telegram bytes, that make up the telegram to check.
        /// </param>
        /// <returns>True, if the telegram is valid, false otherwise.</returns>
        public static bool IsValid(byte[] telegram)
        {
            return IsValid(Byte.Array(telegram));
        }

        /// <summary>
        /// Checks M-Bus telegram for return value.
        /// </summary>
        /// <param name="telegram">
        /// Telegram bytes, that make up the telegram to check.
        /// </param>
        /// <returns>True, if the telegram is valid, false otherwise.</returns>
        public static bool IsValid(Byte[] telegram)
        {
            // Every path sets LastErrorStatic, and it stays empty only on success. Callers read it
            // after a false result.
            var isValid = false;
            var telegramLength = (null == telegram) ? 0 : telegram.Length;
            if (0 < telegramLength)
            {
                // Cleared first, because the checks below chain on it staying empty.
                LastErrorStatic = "";
                if (1 == telegramLength)
                {
                    // A one-byte telegram is valid only if it is one of the two acknowledge codes.
                    isValid = (OK == telegram[0]) || (OK_DEPRECATED == telegram[0]);
                    if (!isValid)
                    {
                        LastErrorStatic = "M-Bus telegram is invalid. Expected " + OK.ToHex() + ", but found " + telegram[0].ToHex() + ".";
                    }
                }
                else if ((SHORT_FRAME == telegram[0]) || (LONG_FRAME == telegram[0]))
                {
                    // Long frames get their header checked before the common stop-byte and
                    // checksum tests. Short frames go straight to those tests.
                    if (LONG_FRAME == telegram[0])
                    {
                        // The declared L must match the real size exactly. For example, L = 3
                        // needs exactly 9 bytes, and anything shorter than 7 bytes cannot hold the
                        // header plus a minimum body.
                        if ((telegramLength < 7) || ((4 + (int)telegram[1] + 2) != telegramLength))
                        {
                            LastErrorStatic = "M-Bus long telegram is incomplete : " + Byte.ToHex(telegram) + ".";
                        }
                        else if (LONG_FRAME != telegram[3])
                        {
                            LastErrorStatic = "M-Bus long telegram is invalid. Second marker for long telegram is missing: expected 0x" + LONG_FRAME.ToHex() + ", but found 0x" + telegram[3].ToHex() + ".";
                        }
                        else if (telegram[1] != telegram[2])
                        {
                            LastErrorStatic = "M-Bus long telegram is invalid. Length mismatch: expected " + telegram[1].ToHex() + ", but found " + telegram[2].ToHex() + ".";
                        }
                    }
                    // Stop byte and checksum are checked only when the header checks left no
                    // error.
                    if (string.IsNullOrEmpty(LastErrorStatic))
                    {
                        if (EOT != telegram[telegramLength - 1])
                        {
                            LastErrorStatic = "M-Bus telegram is invalid. Termination marker is missing: expected " + EOT.ToHex() + ", but found " + telegram[telegramLength - 1].ToHex() + ".";
                        }
                        else
                        {
                            // CalculateChecksum throws if the byte count does not fit the frame
                            // type. That exception is not caught here and reaches the caller.
                            var expectedChecksum = CalculateChecksum(Byte.Array(telegram), (byte)telegramLength);
                            if (expectedChecksum != telegram[telegramLength - 2])
                            {
                                LastErrorStatic = "M-Bus telegram is invalid. Checksum mismatch: expected " + expectedChecksum.ToHex() + ", but found " + telegram[telegramLength - 2].ToHex() + ".";
                            }
                            else
                            {
                                isValid = true;
                            }
                        }
                    }
                }
            }
            else
            {
                LastErrorStatic = "M-Bus telegram is empty.";
            }
            return isValid;
        }

        #endregion MBus Pecunia non olet: We do not tax our clients based on anything, rather we tax traffic

        /// <summary>
        /// Extracts payload from M-Bus telegram.
        /// </summary>
        /// <param name="telegram">
        /// Telegram bytes, that make up the telegram to check.
        /// </param>
        /// <returns>Telegram payload, as array of bytes, empty array if telegram is empty,
        /// and null, if telegram is invalid.
        /// </returns>
        public static Byte[] GetPayload(byte[] telegram)
        {
            return GetPayload(Byte.Array(telegram));
        }

        /// <summary>
        /// Extracts payload from M-Bus telegram.
        /// </summary>
        /// <param name="telegram">
        /// Telegram bytes, that make up the telegram to check.
        /// </param>
        /// <returns>Telegram payload, as array of bytes, empty array if telegram is empty,
        /// and null, if telegram is invalid.
        /// </returns>
        public static Byte[] GetPayload(Byte[] telegram)
        {
            // Stays null when the telegram is invalid or extraction fails. LastErrorStatic then
            // holds the reason.
            Byte[] payload = null;
            try
            {
                if (IsValid(telegram))
                {
                    // An acknowledge telegram has no body, so its single byte is returned as the
                    // payload.
                    if (1 == telegram.Length)
                    {
                        // 1 = LENgth
                        payload = new Byte[] { telegram[0] };
                    }
                    else
                    {
                        // Index 19 is taken as the start of the data. That value comes from the
                        // response layout the device is expected to send.
                        int telegramLength = (int)telegram[1] + 4 + 2;
                        int offset = 19;
                        int payloadLength = telegramLength - offset - 2;
                        // Reads the byte at offset 19 only when the buffer reaches past offset 22.
                        if ((offset + 3) < telegram.Length)
                        {
                            // A 0x0D marker at offset 19 means a length byte at offset 22 and data
                            // from offset 23. Otherwise the data runs up to the checksum.
                            if (VARIABLE_LENGTH_FIELD == telegram[offset])
                            {
                                offset = 23;
                                payloadLength = (int)telegram[offset - 1];
                            }
                        }
                        // SubArray is relied on to handle a range that runs past the real data,
                        // because this bound allows up to 4 bytes beyond the frame.
                        if ((offset + payloadLength) < (telegramLength + 4))
                        {
                            payload = ByteArray.SubArray<Byte>(telegram, offset, payloadLength);
                            // The message is built inside the lambda. The lambda is called
                            // straight away, so it runs only when a logger is set.
                            MBus.LogInfo?.Invoke(((Func<string>)(() => { return "Telegram data (" + payload.Length + " bytes) : [" + Byte.ToHex(payload) + "]."; }))(), "", MethodBase.GetCurrentMethod(), Thread.CurrentThread);
                        }
                        else
                        {
                            LastErrorStatic = "Telegram (" + telegramLength + " bytes) is shorter than calculated length (" + (offset + payloadLength - 4) + " bytes).";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from IsValid, is turned into a null result with the
                // error recorded. It is never rethrown.
                MBus.LastExceptionStatic = ex;
                LastErrorStatic = "Exception caught while extracting payload from M-Bus telegram";
                LogException?.Invoke(ex, System.Reflection.MethodInfo.GetCurrentMethod(), System.Threading.Thread.CurrentThread, LastErrorStatic);
                // The short text is passed to the logger first, and the exception message is
                // appended only after that.
                LastErrorStatic = LastErrorStatic + ", message = '" + ex.Message + "'.";
            }
            return payload;
        }

        /// <summary>
        /// Build high level business communication telegram.
        /// </summary>
        /// <param name="primaryAddress">Primary M-Bus address used in telegram.</param>
        /// <param name="data">Telegram's payload part; will be wrapped in high level communication format.</param>
        /// <returns>Complete M-Bus telegram in "Long Frame" format.</returns>
        public static byte[] GetHighLevelTelegram(byte primaryAddress, Byte[] data)
        {
            // Uses SND_UD with CI 0x51, combined with the current endianness bit from CI_ModeBit.
            return GetHighLevelTelegram(primaryAddress, data, CI_Parametrization | CI_ModeBit);
        }

        /// <summary>
        /// Build high level business communication telegram.
        /// </summary>
        /// <param name="primaryAddress">Primary M-Bus address used in telegram.</param>
        /// <param name="data">Telegram's payload part; will be wrapped in high level communication format.</param>
        /// <returns>Complete M-Bus telegram in "Long Frame" format.</returns>
        public static byte[] GetHighLevelTelegram(byte primaryAddress, Byte[] data, Byte ciField)
        {
            // Stays null on failure, for example when the data is too long. The error is then in
            // LastErrorStatic.
            byte[] telegram = null;
            try
            {
                // Layout of M-Bus telegram, cf. M-Bus standard, part 2, para 6.4.8

                // 0 .. Start1 = 0x68
                // 1 .. L
                // 2 .. L
                // 3 .. Start2 = 0x68

                // 4 .. C-field = SND_UD
                // 5 .. A-field = <primary address>
                // 6 .. CI-field = <action>

                // 7 .. data-header
                // 8 .. D[0]
                // ... ... ...
                // .. D[n-1]
                // data-header may consist of none, one, two, three (or more?) D bytes, if data is attached, cf. M-Bus standard, part 2, para. 6.4.8/1.

                // 7+n  .. Checksum
                // 8+n  .. End marker = 0x16

                if (null != data)
                {
                    // Trim's exact behaviour is in BaseLibrary. It shortens the data before its
                    // length is counted, so a 250-byte buffer that is only partly filled is not
                    // sent whole.
                    data = ByteArray.Trim(data);
                }
                // The seven bytes are 68 L L 68 C A CI.
                byte serviceDataLength = 7;
                byte dataLength = (byte)(null == data ? 0 : data.Length);
                // L counts C, A, CI and the data. For example, 3 data bytes give L = 6.
                byte serviceDataLengthForTelegram = (byte)(serviceDataLength - 4 + dataLength);
                int telegramLength = serviceDataLength + dataLength + 2/*checksum and end marker*/;
                // The frame length is held in byte-sized fields, so a frame of 256 bytes or more
                // is refused before the buffer is allocated.
                if (256 <= telegramLength)
                {
                    throw new Exception("M-Bus data is too long to fit in one telegram.");
                }
                telegram = new byte[telegramLength];

                // header
                telegram[0] = (byte)LONG_FRAME;
                telegram[1] = serviceDataLengthForTelegram;
                // M-Bus repeats L so the receiver can detect a damaged header.
                telegram[2] = telegram[1];
                telegram[3] = (byte)LONG_FRAME;

                // service data
                telegram[4] = 0x53; // C-field = SND_UD (by definition)
                telegram[5] = primaryAddress;
                telegram[6] = (byte)ciField;

                // data
                for (byte i = 0, j = serviceDataLength; i < dataLength; i++, j++)
                {
                    telegram[j] = (byte)data[i];
                }

                // The checksum slot and stop byte are filled first, so that CalculateChecksum sees
                // a frame of the declared length.
                telegram[telegramLength - 2] = 0;
                telegram[telegramLength - 1] = (byte)EOT;
                // The length passed equals the full telegram length, which is what
                // CalculateChecksum needs to accept a long frame.
                Byte checksum = CalculateChecksum(telegram, (byte)(serviceDataLength + dataLength + 2));
                telegram[serviceDataLength + dataLength] = (byte)checksum;
                MBus.LogInfo?.Invoke(String.Format("High Level M-Bus Telegram has {0} bytes, checksum is 0x{1}.", telegram.Length, checksum?.ToHex()), "", MethodBase.GetCurrentMethod(), Thread.CurrentThread);
            }
            catch (Exception ex)
            {
                MBus.LastExceptionStatic = ex;
                LastErrorStatic = "Exception caught while building M-Bus high level telegram";
                LogException?.Invoke(ex, System.Reflection.MethodInfo.GetCurrentMethod(), System.Threading.Thread.CurrentThread, LastErrorStatic);
                LastErrorStatic = LastErrorStatic + ", message = '" + ex.Message + "'.";
            }
            return telegram;
        }

        /// <summary>
        /// Get telegram to read out device using secondary address. See M-Bus standard, Standard Data
        /// Structure, para. 6.2.
        /// </summary>
        /// <param name="secondaryAddress">EOCOM's secondary address.</param>
        /// <param name="manufacturerID">Manufacturer identifier of the EOCOM (for calibration laboratories).</param>
        /// <param name="deviceVersion">Version of the device.</param>
        /// <param name="medium">Transmission medium.</param>
        /// <returns>Slave selection telegram, or null if the manufacturer identifier is not three characters long.</returns>
        public static Byte[] GetTelegram_UseSecondaryAddress(UInt32 secondaryAddress, string manufacturerID, byte deviceVersion, byte medium)
        {
            // Null is returned when the manufacturer code does not have exactly three characters
            // after trimming.
            Byte[] reqSecondaryAddress = null;
            if (!String.IsNullOrEmpty(manufacturerID) && (3 == manufacturerID.Trim().Length))
            {
                // This is a fixed 17-byte frame with L = 0x0B: C, A, CI, then 4 ID bytes, 2
                // manufacturer bytes, version and medium. The null slots are filled below.
                reqSecondaryAddress = new Byte[] {
                    (Byte)MBus.LONG_FRAME,
                    new Byte(0x0B),
                    new Byte(0x0B),
                    (Byte)MBus.LONG_FRAME,
                    new Byte(0x53),
                    (Byte)MBus.SlaveSelectAddress,
                    ((int)CI_ModeBit == 0x00) ? MBus.CI_SlaveSelect : MBus.CI_SlaveSelect_BigEndian,
                    null, // 4 Byte identification number.
                    null, // .. D[0] ... ...
                    null, // .............. ..............
                    null, // .. D[n-1]... ...
                    null, // manufacturer, first
                    null, // manufacturer, second
                    new Byte(deviceVersion),
                    new Byte(medium),
                    null,
                    (Byte)EOT,
                };
                // Secondary address is BCD encoded, cf. M-Bus standard, part 1,
                // para. 3.3.3.1 S.4.1 and example on page 13.
                //
                // b0(LSB)-b3 : 2-digit BCD(0-99)
                // b4-b7(MSB) : 1-digit BCD(0-9)
                reqSecondaryAddress = Byte.ToBCD((int)secondaryAddress, 7, reqSecondaryAddress);
                // Packs the three letters into the manufacturer bytes at indices 11 and 12, with
                // byte order set by the same mode bit.
                reqSecondaryAddress = EncodeCalibrationLaboratory(reqSecondaryAddress, 11, manufacturerID);

                // Calculate checksum over all payload bytes.
                reqSecondaryAddress[15] = new Byte((byte)CalculateChecksum(Byte.Array(reqSecondaryAddress, true), 17));
            }
            return reqSecondaryAddress;
        }

        /// <summary>
        /// Telegram to set the primary M-Bus address.
        /// </summary>
        /// <param name="currentAddress"></param>
        /// <param name="newAddress"></param>
        /// <returns></returns>
        public static byte[] GetTelegram_SetPrimaryAddress(byte currentAddress, byte newAddress)
        {
            // The data is DIF 0x01 (one byte), VIF 0x7A, and then the new address. The frame is
            // sent to the current address.
            Byte request = MBus.REQUEST_SET_PRIMARY[0];
            Byte function = MBus.REQUEST_SET_PRIMARY[1];
            Byte[] data = new Byte[] { request, function, new Byte(newAddress), };
            return GetHighLevelTelegram(currentAddress, data);
        }

        /// <summary>
        /// Telegram to set the secondary M-Bus address.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="secondaryAddress"></param>
        /// <returns></returns>
        public static byte[] GetTelegram_SetSecondaryAddress(byte address, UInt32 secondaryAddress)
        {
            byte[] telegram = null;
            Byte request = MBus.REQUEST_SET_SECONDARY[0];
            Byte function = MBus.REQUEST_SET_SECONDARY[1];
            // Secondary address is BCD encoded, cf. M-Bus standard, part 1,
            // para. 3.3.3.1 S.4.1 and example on page 13.
            // b0(LSB)-b3 : 2-digit BCD(0-99)
            // b4-b7(MSB) : 1-digit BCD(0-9)
            Byte[] secondary = Byte.ToBCD((int)secondaryAddress, 0, null);
            int length = secondary.Length;
            if (2 < length)
            {
                Byte[] data = new Byte[2 + secondary.Length];
                data[0] = request;
                data[1] = function;
                for (int i = 0; i < length; i++)
                {
                    data[2 + i] = secondary[i];
                }
                // The frame goes to the device's primary address with CI 0x51 and the current mode
                // bit.
                telegram = GetHighLevelTelegram(address, data);
            }
            return telegram;
        }

        /// <summary>
        /// Method to send a command to write a new serial number. Cf.
        /// https://developer.zenner.com/communication/mbus/standard/standard_data_structure#c_field_f_200h
        /// </summary>
        /// <param name="primaryAddress">The primary address of the EOCOM.</param>
        /// <param name="serialNumber">Serial number as UINT32.</param>
        /// <returns>M-Bus telegram performing the request.</returns>
        public static byte[] GetTelegram_SetSerialNumber(byte primaryAddress, UInt32 serialNumber)
        {
            // Serial number C3 firmware version 7320 [unsigned long, 4 Byte, F2H] = 7320 [00H, 00H, D2H, D6H], cf.
            // https://developer.zenner.com/communication/mbus/standard/standard_data_structure#c_field_f_200h
            UInt32 lastDigitsOfSerialNumber = serialNumber % 100000000;
            // Zero padding makes every two-character slice a full digit pair. For example, 7320
            // becomes "00007320".
            string lastDigits = String.Format("{0:D8}", lastDigitsOfSerialNumber);
            // The value has an eight digits serial number.
            Byte req = new Byte(0x0C);
            Byte func = new Byte(0x78);
            NumberStyles ns = NumberStyles.HexNumber;
            IFormatProvider ifp = CultureInfo.InvariantCulture;
            // Each decimal digit pair is parsed as hexadecimal, which gives its packed BCD byte.
            // For example, "73" becomes 0x73 and "20" becomes 0x20.
            byte Inner1 = byte.Parse(lastDigits.Substring(0, 2), ns, ifp);
            byte Inner2 = byte.Parse(lastDigits.Substring(2, 2), ns, ifp);
            byte Inner3 = byte.Parse(lastDigits.Substring(4, 2), ns, ifp);
            byte Inner4 = byte.Parse(lastDigits.Substring(6, 2), ns, ifp);
            // Big-endian mode sends the most significant pair first. Little-endian mode reverses
            // the order, so 00007320 goes out as 20 73 00 00.
            Byte[] data = ((int)CI_ModeBit != 0x00)
                ? new Byte[] { req, func, new Byte(Inner1), new Byte(Inner2), new Byte(Inner3), new Byte(Inner4), }
                : new Byte[] { req, func, new Byte(Inner4), new Byte(Inner3), new Byte(Inner2), new Byte(Inner1), };
            return GetHighLevelTelegram(primaryAddress, data);
        }

        /// <summary>
        /// Telegram to request a NKE-byte request.
        /// </summary>
        /// <param name="primaryAddress">Primary M-Bus address used in telegram.</param>
        /// <returns>Complete M-Bus telegram in "Short Frame" format.</returns>
        public static byte[] GetTelegram_NKE(byte primaryAddress)
        {
            // A short frame is built as 10, C, A, checksum, 16. Here C is 0x40.
            Byte[] request = MBus.REQUEST_NKE;
            int i = 0;
            // That is 2 request bytes plus address, checksum and stop byte, 5 in total, which is
            // the only length CalculateChecksum accepts for a short frame.
            byte length = (byte)(request.Length + 1 + 1 + 1);
            byte[] telegram = new byte[length];
            for (i = 0; i < request.Length; i++)
            {
                telegram[i] = (byte)request[i];
            }
            telegram[i++] = primaryAddress;
            // The checksum slot is still zero while the sum is taken, and the sum covers C and A
            // only.
            telegram[i++] = (byte)MBus.CalculateChecksum(telegram, length);
            telegram[i++] = (byte)EOT;
            return telegram;
        }

        /// <summary>
        /// Telegram to request a UD2-byte request.
        /// </summary>
        /// <param name="primaryAddress">Primary M-Bus address used in telegram.</param>
        /// <returns>Complete M-Bus telegram in "Short Frame" format.</returns>
        public static byte[] GetTelegram_UD2(byte primaryAddress)
        {
            // Same short-frame layout as the NKE request, with C = 0x5B.
            Byte[] request = MBus.REQUEST_UD2;
            int i = 0;
            byte length = (byte)(request.Length + 1 + 1 + 1);
            byte[] telegram = new byte[length];
            for (i = 0; i < request.Length; i++)
            {
                telegram[i] = (byte)request[i];
            }
            telegram[i++] = primaryAddress;
            telegram[i++] = (byte)MBus.CalculateChecksum(telegram, length);
            telegram[i++] = (byte)EOT;
            return telegram;
        }

        /// <summary>
        /// Build reset application telegram.
        /// </summary>
        /// <param name="primaryAddress">Primary M-Bus address used in telegram.</param>
        /// <param name="format">Telegram's payload part; will be wrapped in reset format.</param>
        /// <returns>Complete M-Bus telegram in "Long Frame" format.</returns>
        public static byte[] GetTelegram_ApplicationReset(byte primaryAddress, Byte[] format)
        {
            // CI 0x50 is used without the mode bit. A null format gives a reset frame with no
            // data, which is what the standard-format request sends.
            return GetHighLevelTelegram(primaryAddress, format, CI_ApplicationReset);
        }

        /// <summary>
        /// Build reset application telegram to set format to standard.
        /// </summary>
        /// <param name="primaryAddress">Primary M-Bus address used in telegram.</param>
        /// <returns>Complete M-Bus telegram in "Long Frame" format.</returns>
        public static byte[] GetTelegram_StandardData(byte primaryAddress)
        {
            // REQUEST_SET_STANDARD_FORMAT is null, so this sends an application reset with an
            // empty body.
            return GetTelegram_ApplicationReset(primaryAddress, MBus.REQUEST_SET_STANDARD_FORMAT);
        }

        /// <summary>
        /// Build reset application telegram to set format to service.
        /// </summary>
        /// <param name="primaryAddress">Primary M-Bus address used in telegram.</param>
        /// <returns>Complete M-Bus telegram in "Long Frame" format.</returns>
        public static byte[] GetTelegram_ServiceData(byte primaryAddress)
        {
            return GetTelegram_ApplicationReset(primaryAddress, MBus.REQUEST_SET_SERVICE_FORMAT);
        }

        /// <summary>
        /// Build reset application telegram to set format to short.
        /// </summary>
        /// <param name="primaryAddress">Primary M-Bus address used in telegram.</param>
        /// <returns>Complete M-Bus telegram in "Long Frame" format.</returns>
        public static byte[] GetTelegram_ShortData(byte primaryAddress)
        {
            return GetTelegram_ApplicationReset(primaryAddress, MBus.REQUEST_SET_SHORT_FORMAT);
        }

        /// <summary>
        /// Returns null when the value is empty, does not fit, or addressing is Broadcast, and also
        /// when GetHighLevelTelegram fails.
        /// </summary>
        public static byte[] GetTelegram_SetScratchpad(MBus.EnumConnectionType addressing, byte primaryAddress, string value)
        {
            byte[] telegram = null;
            if (!String.IsNullOrEmpty(value))
            {
                // The buffer is fixed at 250 bytes. That leaves 246 text bytes after the 3-byte
                // header and length byte, and GetHighLevelTelegram's trim then shortens it before
                // the length check.
                Byte[] data = new Byte[250];
                byte header = (byte)MBus.REQUEST_SET_SCRATCHPAD.Length;
                for (int i = 0; i < header; i++)
                {
                    data[i] = MBus.REQUEST_SET_SCRATCHPAD[i];
                }
                // The text starts right after the 0D FD 11 header, with its length byte first.
                if (EncodeString(ref data, header, value))
                {
                    switch (addressing)
                    {
                        case MBus.EnumConnectionType.Primary:
                            telegram = GetHighLevelTelegram(primaryAddress, data, CI_Parametrization | CI_ModeBit);
                            break;
                        case MBus.EnumConnectionType.Secondary:
                            // Secondary addressing sends to address 0xFD, so a slave must already
                            // have been selected by a secondary-address telegram.
                            telegram = GetHighLevelTelegram((byte)MBus.SlaveSelectAddress, data, CI_Parametrization | CI_ModeBit);
                            break;
                        case MBus.EnumConnectionType.PointToPoint:
                            telegram = GetHighLevelTelegram((byte)PointToPoint_Address, data, CI_Parametrization | CI_ModeBit);
                            break;
                        case MBus.EnumConnectionType.Broadcast:
                            // No telegram is built for broadcast, so the result stays null.
                            break;
                    }
                }
            }
            return telegram;
        }

        #endregion MBus Methods

        #region MBus Converter Methods

        /// <summary>
        /// Convert enumerator to its int value.
        /// </summary>
        /// <param name="value">enum value</param>
        /// <returns>int value</returns>
        public static int ToInt(MBus.EnumConnectionType value)
        {
            // Values are mapped from 1 upward, unlike the enum's own ordinals. These keys fill the
            // ConnectionType dictionary.
            int result = 1;
            switch (value)
            {
                case MBus.EnumConnectionType.Primary:
                    result = 1;
                    break;
                case MBus.EnumConnectionType.Secondary:
                    result = 2;
                    break;
                case MBus.EnumConnectionType.PointToPoint:
                    result = 3;
                    break;
                case MBus.EnumConnectionType.Broadcast:
                    result = 4;
                    break;
                default:
                    // Unknown, or any cast value outside the four named types, throws here rather
                    // than mapping to a default.
                    throw new Exception("Unknown enumeration value for M-Bus connection type.");
            }
            return result;
        }

        /// <summary>
        /// Convert integer to enumerator.
        /// </summary>
        /// <param name="value">integer</param>
        /// <returns>enum value</returns>
        public static MBus.EnumConnectionType ToEnumConnectionType(int value)
        {
            // Any index outside 1..4 throws, so the initial value is never returned by mistake.
            MBus.EnumConnectionType result = MBus.EnumConnectionType.Primary;
            switch (value)
            {
                case 1:
                    result = MBus.EnumConnectionType.Primary;
                    break;
                case 2:
                    result = MBus.EnumConnectionType.Secondary;
                    break;
                case 3:
                    result = MBus.EnumConnectionType.PointToPoint;
                    break;
                case 4:
                    result = MBus.EnumConnectionType.Broadcast;
                    break;
                default:
                    throw new Exception("Unknown index for M-Bus connection type.");
            }
            return result;
        }

        /// <summary>
        /// Convert string to enumerator.
        /// </summary>
        /// <param name="value">string</param>
        /// <returns>enum value</returns>
        public static MBus.EnumConnectionType ToEnumConnectionType(string value)
        {
            MBus.EnumConnectionType result = MBus.EnumConnectionType.Primary;
            // The match is exact and case-sensitive. It expects "PointToPoint", not the display
            // text "Point to Point" used in ConnectionType.
            switch (value)
            {
                case "Primary":
                    result = MBus.EnumConnectionType.Primary;
                    break;
                case "Secondary":
                    result = MBus.EnumConnectionType.Secondary;
                    break;
                case "PointToPoint":
                    result = MBus.EnumConnectionType.PointToPoint;
                    break;
                case "Broadcast":
                    result = MBus.EnumConnectionType.Broadcast;
                    break;
                default:
                    throw new Exception("Unknown index for M-Bus connection type.");
            }
            return result;
        }

        #endregion MBus Converter Methods

        #region M-Bus Decoding methods

        /// <summary>
        /// Extract the first telegram from the data read, if it is complete.
        /// </summary>
        /// <param name="data">Byte buffer read from DUT</param>
        /// <returns>telegram bytes, null if no complete telegram was found</returns>
        public static byte[] GetTelegram(byte[] data)
        {
            // Null means the buffer does not yet hold a whole telegram, or it starts with an
            // unknown byte. Only an unknown start byte sets LastErrorStatic.
            byte[] telegram = null;
            if ((null != data) && (0 < data.Length))
            {
                switch (data[0])
                {
                    case (byte)MBus.EnumConstants.ResponseOk:
                        telegram = ByteArray.SubArray<byte>(data, 0, 1);
                        break;
                    case (byte)MBus.EnumConstants.ResponseOkOld:
                        telegram = ByteArray.SubArray<byte>(data, 0, 1);
                        break;
                    case (byte)MBus.EnumConstants.ShortFrame:
                        // The five short-frame bytes are cut whatever the buffer length. A shorter
                        // buffer depends on how SubArray handles it.
                        telegram = ByteArray.SubArray<byte>(data, 0, 5);
                        break;
                    case (byte)MBus.EnumConstants.LongFrame:
                        // A long frame is taken only when the header agrees and the buffer holds
                        // all 4 + L + 2 bytes. Otherwise the result is null, so the caller can
                        // wait for more data.
                        if ((4 <= data.Length) && (data[1] == data[2]) && ((byte)MBus.EnumConstants.LongFrame == data[3]))
                        {
                            byte length = data[1];
                            int payloadLength = 4 + length + 2;
                            if (payloadLength <= data.Length)
                            {
                                telegram = ByteArray.SubArray<byte>(data, 0, payloadLength);
                            }
                        }
                        break;
                    default:
                        LastErrorStatic = "Binary data is neither a response code nor a long or short frame.";
                        break;
                }
            }
            return telegram;
        }

        /// <summary>
        /// Get telegram content's length, if telegram is valid, otherwise set length to 0.
        /// </summary>
        /// <param name="data">Byte buffer read, whose content is to be checked.</param>
        /// <param name="offset">Offset within the buffer to begin parsing for valid telegram.</param>
        /// <returns>Telegram length, -1 if telegram is invalid.</returns>
        public static int GetTelegramLength(byte[] data, int offset)
        {
            int telegramLength = -1;
            // An offset outside the buffer gives a length of 0 and a result of -1. A null buffer
            // throws here.
            var objectLength = !((0 > offset) || (offset >= data.Length)) ? data.Length - offset : 0;
            if (0 < objectLength)
            {
                switch (data[offset])
                {
                    case (byte)MBus.EnumConstants.ResponseOk:
                        telegramLength = 1;
                        break;
                    case (byte)MBus.EnumConstants.ResponseOkOld:
                        telegramLength = 1;
                        break;
                    case (byte)MBus.EnumConstants.ShortFrame:
                        telegramLength = 5;
                        break;
                    case (byte)MBus.EnumConstants.LongFrame:
                        // Returns the declared size even when fewer bytes have arrived yet. The
                        // caller compares it with what it holds.
                        if ((4 <= objectLength) && (data[offset + 1] == data[offset + 2]) && ((byte)MBus.EnumConstants.LongFrame == data[offset + 3]))
                        {
                            byte length = data[offset + 1];
                            int payloadLength = 4 + length + 2;
                            telegramLength = payloadLength;
                        }
                        break;
                    default:
                        LastErrorStatic = "Binary data is neither a response code nor a long or short frame.";
                        break;
                }
            }
            return telegramLength;
        }

        /// <summary>
        /// Encode calibration period from year of calibration.
        /// </summary>
        /// <param name="data">Byte array</param>
        /// <param name="offset">position in array, from which on to insert</param>
        /// <param name="yearFrom">first year of validity</param>
        /// <param name="yearTo">last year of validity</param>
        /// <returns>Manipulated underlying array object.</returns>
        public static Byte[] EncodeCalibrationPeriod(Byte[] data, byte offset, int yearFrom, int yearTo)
        {
            // Writes exactly 4 bytes at the offset. The call is skipped silently when they don't
            // fit.
            if ((null != data) && (offset + 4) <= data.Length)
            {
                // Splits the year into decimal digits for two packed BCD bytes. For example, 2024
                // gives 0x24 for the tens and units and 0x20 for the thousands and hundreds.
                byte y1 = (byte)(yearFrom % 10);
                yearFrom -= y1;
                yearFrom /= 10;
                byte y10 = (byte)(yearFrom % 10);
                yearFrom -= y10;
                yearFrom /= 10;
                byte y100 = (byte)(yearFrom % 10);
                yearFrom -= y100;
                yearFrom /= 10;
                byte y1000 = (byte)(yearFrom % 10);
                byte from2Digits = (byte)(y1 | (y10 << 4));
                byte from1Digit = (byte)(y100 | (y1000 << 4));

                byte y1t = (byte)(yearTo % 10);
                yearTo -= y1t;
                yearTo /= 10;
                byte y10t = (byte)(yearTo % 10);
                yearTo -= y10t;
                yearTo /= 10;
                byte y100t = (byte)(yearTo % 10);
                yearTo -= y100t;
                yearTo /= 10;
                byte y1000t = (byte)(yearTo % 10);
                byte to2Digits = (byte)(y1t | (y10t << 4));
                byte to1Digit = (byte)(y100t | (y1000t << 4));
                // The end year comes first, then the start year, each with its low digit pair
                // first. For example, 2020..2025 gives 25 20 20 20.
                data[offset++] = new Byte(to2Digits);
                data[offset++] = new Byte(to1Digit);
                data[offset++] = new Byte(from2Digits);
                data[offset++] = new Byte(from1Digit);
            }
            return data;
        }

        /// <summary>
        /// Encode calibration laboratory. In C3, insert at position.
        /// </summary>
        /// <param name="data">Byte array</param>
        /// <param name="offset">position in array, from which on to insert</param>
        /// <param name="issuer">issuing laboratory</param>
        /// <returns></returns>
        public static Byte[] EncodeCalibrationLaboratory(Byte[] data, byte offset, string issuer)
        {
            // An empty issuer, or fewer than 2 bytes of space, leaves the data untouched.
            if ((null != data) && ((offset + 2) <= data.Length) && !String.IsNullOrEmpty(issuer))
            {
                // Each letter becomes 1..26 by subtracting 64 from its ASCII code. A missing
                // character becomes 0. Lowercase letters and other characters give values over 31
                // and spill into the next field.
                byte b_0 = (byte)((0 < issuer.Length) ? issuer[0] - 64 : 0);
                byte b_1 = (byte)((1 < issuer.Length) ? issuer[1] - 64 : 0);
                byte b_2 = (byte)((2 < issuer.Length) ? issuer[2] - 64 : 0);
                UInt16 u = 0;
                // Packs three 5-bit letters into 15 bits. For example, "ABC" gives 1<<10 | 2<<5 |
                // 3 = 0x0443.
                u |= (UInt16)(b_0 << 10);
                u |= (UInt16)(b_1 << 5);
                u |= b_2;
                data[offset++] = new Byte((u & 0xFF00) >> 8);
                data[offset++] = new Byte(u & 0xFF);
                // Little-endian mode swaps the two bytes, so 0x0443 goes out as 43 04.
                if (LittleEndian)
                {
                    Byte.Reverse(data, offset - 2, 2);
                }
            }
            return data;
        }

        /// <summary>
        /// Decode calibration laboratory.
        /// </summary>
        /// <param name="data">The data represents raw M-Bus information in Little-EndianConst representation.</param>
        /// <returns>Three-character lab name.</returns>
        public static string DecodeCalibrationLaboratory(int data)
        {
            // Data is Big-Endian, not Little-Endian, cf.
            // L&G ZENNER M-BUS COMMUNICATION MMB 8 PROTOCOL REV. 11
            return DecodeCalibrationLaboratory(BaseLibrary.Array.FromInt32(data), 2);
        }

        /// <summary>
        /// Decode calibration laboratory.
        /// </summary>
        /// <param name="data">The data represents raw M-Bus information in Little-EndianConst representation.</param>
        /// <returns>Three-character lab name.</returns>
        public static string DecodeCalibrationLaboratory(Byte[] data, byte offset)
        {
            string s = "";
            // A null array makes the comparison false, so an empty string is returned.
            if (2 <= (data?.Length - offset))
            {
                byte[] nameBytes = new byte[3];
                // Expects the high byte first, the reverse of what EncodeCalibrationLaboratory
                // writes in little-endian mode. For example, 04 43 decodes to "ABC".
                byte upper = data[offset + 0].Value;
                byte lower = data[offset + 1].Value;
                // The first letter is bits 14..10, held in bits 6..2 of the high byte.
                byte b_0 = (byte)((upper & ((64+32+16+8+4)/*124=01111100*/)) >> 2);
                nameBytes[0] = (byte)(64 + b_0);
                // The second letter spans both bytes: its top 2 bits are in the high byte and its
                // low 3 bits are in the high bits of the low byte.
                b_0 = (byte)((upper & ((2+1)/*3=00000011*/)) << 3);
                byte b_1 =          (byte)((lower &         ((128+64+32)/*224=11100000*/)) >> 5);
                nameBytes[1] = (byte)(64 + b_0 + b_1);
                b_0 =               (byte)( lower &         ((16+8+4+2+1)/*31=00011111*/));
                nameBytes[2] = (byte)(64 + b_0);
                s = System.Text.Encoding.ASCII.GetString(nameBytes);
            }
            return s;
        }

        /// <summary>
        /// Encode string telegram element length and characters in telegram payload to send over M-bus. The length
        /// is written as the first byte at the offset, followed by the characters in code page 850. In little
        /// endian mode the characters are written in reverse byte order.
        /// </summary>
        /// <param name="data">Byte array sent to device. Passed by reference and manipulated at offset for length plus array-passable characters.</param>
        /// <param name="offset">Offset to position in passed byte array to start encoding from, 3 if you were to use ref REQUEST_SET_SCRATCHPAD</param>
        /// <param name="text">A string value up to a length determined by the target devices memory capacity and its memory model.</param>
        /// <returns>True upon success, false otherwise.</returns>
        public static bool EncodeString(ref Byte[] data, byte offset, string text)
        {
            bool ok = false;
            try
            {
                // Code page 850 needs to be available to Encoding.GetEncoding, otherwise the call
                // throws and the method returns false.
                Encoding enc = Encoding.GetEncoding(850);
                Encoding uni = Encoding.Unicode;

                // Firstly: Encode the input stream from Unicode uni.GetBytes.
                //
                // The .NET function of Encoding.Convert is used to convert these bytes into something
                // that is palatable for the chosen code-page's  wire output format.
                byte[] unicode = uni.GetBytes(text);
                // Characters missing from code page 850 are replaced by the encoder's fallback, so
                // the byte count can differ from text.Length.
                byte[] cp850 = Encoding.Convert(uni, enc, unicode);

                // Is the buffer large enough for the length byte and the text?
                if ((offset /*already at the right position*/ + 1/*length prefixed*/ + cp850.Length) <= (data?.Length ?? 0))
                {
                    // Secondly: Write the number of codes the text element contains
                    // into the stream as the first byte at the offset.
                    int d = offset;
                    // A text of more than 255 encoded bytes would wrap this byte. That case is
                    // only stopped when the buffer is too small to hold it.
                    byte length = (byte)(cp850.Length);
                    data[d++] = new Byte(length);

                    // Thirdly: Copy all the characters starting after the length value, naturally.
                    int bytesLeft = cp850.Length;
                    for (int j = 0; 0 < bytesLeft; d++, bytesLeft--)
                    {
                        data[d] = new Byte(cp850[j++]);
                    }

                    // Ex ultimo: Reverse text's bytes to become little-endian ordered.
                    if (MBus.LittleEndian)
                    {
                        // Reverses only the text bytes. The length byte stays in front.
                        Byte.Reverse(data, offset + 1, length);
                    }
                    ok = true;
                }
                else
                {
                    // This message counts characters, while the check above counts encoded bytes
                    // plus the length byte after offset.
                    LastErrorStatic = "Failed to encode string (3 bytes header + " + text.Length + " characters), because provided buffer (Byte[" + (data?.Length ?? 0) + "]) is to small.";
                }
            }
            catch (Exception ex)
            {
                MBus.LastExceptionStatic = ex;
                LastErrorStatic = "Exception caught while encoding M-Bus string";
                LogException?.Invoke(ex, System.Reflection.MethodInfo.GetCurrentMethod(), System.Threading.Thread.CurrentThread, LastErrorStatic);
                LastErrorStatic = LastErrorStatic + ", message = '" + ex.Message + "'.";
            }
            return ok;
        }

        #endregion M-Bus Decoding methods
    }
}
