/*
 * Gathers M-Bus helpers for a serial line in one static class. It detects telegram lengths,
 * validates single-byte, short and long frames with their checksum, cuts the data part out of a
 * long frame and renders parsed data records as an aligned text table. Logging helpers write to
 * the debug output and return the same text, and DEBUG-only routines drive Communicator and
 * SerialComPort objects with hand-built requests. DebugSerialInterface opens the static Port
 * itself, writes a request and waits on SignalResponse, while On_DataReceived runs Receive, which
 * appends bytes to ReceiveBuffer until GetTelegramLength reports the telegram complete. Receive
 * holds the reader side of PortCloseMutex and ClosePort the writer side, before Close unhooks the
 * handler and drops Port; all this state, including the last error message and exception, is
 * static and shared by every caller and thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;

using BaseLibrary;
using Communication;
using static BaseLibrary.Data;

using Byte = BaseLibrary.Byte;
using Array = BaseLibrary.Array;

namespace BusLibrary
{
    /// <summary>
    /// Apart from the two instance error properties, every member is static. The port, receive
    /// buffer, wait handle, lock and error fields are therefore shared by all callers and all
    /// threads of the process.
    /// </summary>
    public class TestLibrary
    {
        /// <summary>
        /// Fixed receive timeout in milliseconds. It is the default for ReceiveTimeout, which
        /// limits how long Receive keeps retrying while no bytes arrive.
        /// </summary>
        public static readonly int READ_TIMEOUT = 400;

        /// <summary>
        /// Frame markers and response codes as they appear on the wire. Only the first six are
        /// turned into Byte constants below.
        /// </summary>
        enum EnumConstants
        {
            /// <summary>
            /// Starts a fixed five-byte frame of start, C, A, checksum and stop. Every short
            /// request built in the test routines below has this layout.
            /// </summary>
            ShortFrame = 0x10,
            /// <summary>
            /// Starts a long frame laid out as 0x68, L, L, 0x68, then L bytes from C onward, then
            /// checksum and stop.
            /// </summary>
            LongFrame = 0x68,
            /// <summary>
            /// A lone 0xE5 is a complete reply. AnalyseTelegramFraction gives it length 1, and
            /// IsValid accepts it as a one-byte telegram.
            /// </summary>
            ResponseOk = 0xe5,
            /// <summary>
            /// IsValid also accepts this value as a one-byte reply. AnalyseTelegramFraction does
            /// not, so Receive gets no length for it and ends such a read by timeout.
            /// </summary>
            ResponseOkOld = 0xa2,
            /// <summary>
            /// IsValid requires this value as the last byte of every short and long frame.
            /// </summary>
            EndOfTelegram = 0x16,
            /// <summary>
            /// GetPayload compares the byte at index 19 with this value to choose where the data
            /// starts and how its length is found.
            /// </summary>
            VariableLengthField = 0x0d,
            PointToPointAddress = 0xfe,
            SlaveSelectAddress = 0xfd,
        }

        /// <summary>
        /// These are BaseLibrary.Byte values through the alias above. Comparisons with telegram
        /// elements in IsValid and GetPayload therefore use that type's operators, not plain byte
        /// equality.
        /// </summary>
        public static readonly Byte SHORT_FRAME         = new Byte((byte)EnumConstants.ShortFrame);
        public static readonly Byte LONG_FRAME          = new Byte((byte)EnumConstants.LongFrame);
        public static readonly Byte OK                  = new Byte((byte)EnumConstants.ResponseOk);
        public static readonly Byte OK_DEPRECATED       = new Byte((byte)EnumConstants.ResponseOkOld);
        public static readonly Byte EOT                 = new Byte((byte)EnumConstants.EndOfTelegram);
        public static readonly Byte VARIABLE_LENGTH_FIELD = new Byte((byte)EnumConstants.VariableLengthField);

        /// <summary>
        /// Applied to Port in DebugSerialInterface after the port is configured and before it is
        /// opened.
        /// </summary>
        public static int ReadTimeout { get; set; } = 100;
        /// <summary>
        /// DebugSerialInterface applies this to Port together with ReadTimeout before the port is
        /// opened. The int is copied into the port, so a later change does not reach a port that is
        /// already open.
        /// </summary>
        public static int WriteTimeout { get; set; } = 100;
        /// <summary>
        /// Pause in milliseconds after the last write, before waiting for the response signal. Zero
        /// or less skips the pause.
        /// </summary>
        public static int WaitAfterExecution { get; set; } = 20;

        /// <summary>
        /// Length of one wait on SignalResponse in DebugSerialInterface. When no data arrived in
        /// such a slice, the slice counts towards MaxWaitForAnswer.
        /// </summary>
        public static int MaxInactivityTime { get; set; } = 250;
        /// <summary>
        /// Budget in milliseconds for slices without new data while DebugSerialInterface waits for
        /// the response signal. Only this class and derived ones can change it.
        /// </summary>
        public static int MaxWaitForAnswer { get; protected set; } = 1000;
        /// <summary>
        /// Base sleep between empty reads in Receive. SleepBeforeRetry scales it by baud rate.
        /// </summary>
        public static int SleepBeforeReadAgain { get; set; } = 14;
        /// <summary>
        /// Total sleep budget for empty reads in one Receive call. With the defaults, 2400 baud
        /// sleeps 112 ms per empty read, so waitTime runs 112, 224, 336, 448 and the loop ends
        /// after the fourth empty read in a row. 9600 baud allows 15 empty reads and unscaled rates
        /// allow 29.
        /// </summary>
        public static int ReceiveTimeout { get; set; } = READ_TIMEOUT;

        /// <summary>
        /// When set, Receive stops its read loop. ClosePort also gives up waiting for the writer
        /// lock once ShutdownTimeout has passed.
        /// </summary>
        public static bool ShutdownActive { get; set; } = false;
        /// <summary>
        /// ClosePort checks this only while ShutdownActive is set. Each failed writer-lock attempt
        /// adds 10 ms, so with 3000 the loop gives up after the 301st attempt, when the sum reaches
        /// 3010.
        /// </summary>
        public static int ShutdownTimeout { get; set; } = 3000;

        /// <summary>
        /// DebugSerialInterface creates and configures this port and Close sets it back to null.
        /// That is why Receive, ClosePort and the error texts test it for null.
        /// </summary>
        public static SerialPort Port { get; protected set; }

        /// <summary>
        /// Bytes collected by Receive across data events. It is created lazily on the first byte
        /// received and is never cleared here.
        /// </summary>
        static Queue<byte> ReceiveBuffer { get; set; } = null;

        /// <summary>
        /// Auto-reset handle that Receive sets in its finally block. The waiting sender therefore
        /// wakes once per data event, whether or not that event succeeded.
        /// </summary>
        static EventWaitHandle SignalResponse { get; set; }

        /// <summary>
        /// Receive holds the reader side while it reads and ClosePort takes the writer side. This
        /// way the port is never closed in the middle of a read.
        /// </summary>
        static ReaderWriterLock PortCloseMutex { get; set; } = new ReaderWriterLock();

        /// <summary>
        /// IsValid, GetPayload, Receive, On_DataReceived and ClosePort all write this. Being
        /// static, a call on any thread overwrites the message of an earlier call, so it must be
        /// read right after the call of interest.
        /// </summary>
        public static string LastErrorMessageStatic { get; protected set; } = "";
        /// <summary>
        /// The methods of this class write only the static counterparts and never this instance
        /// property.
        /// </summary>
        public string LastErrorMessage { get; protected set; } = "";

        /// <summary>
        /// Receive and ClosePort reset this to null when they start. GetPayload, On_DataReceived
        /// and Close only set it when they catch an exception.
        /// </summary>
        public static Exception LastExceptionStatic { get; protected set; } = null;
        public Exception LastException { get; protected set; } = null;

        /// <summary>
        /// Delegate that returns the expected total telegram length from the buffer and an offset.
        /// Receive uses it to stop reading once a whole telegram is in.
        /// </summary>
        public static TelegramHandler GetTelegramLength { get; set; } = null;

        /// <summary>
        /// Scales the retry sleep for slow lines, so a byte has time to arrive. With the default 14
        /// ms, 2400 baud gives 14 &lt;&lt; 3 = 112 ms and 9600 baud gives 28 ms. Every other rate
        /// keeps 14 ms.
        /// </summary>
        public static int SleepBeforeRetry(int baud)
        {
            // Read on every call, so a change to SleepBeforeReadAgain affects the next Receive
            // loop that starts.
            int timeout = TestLibrary.SleepBeforeReadAgain;

            switch (baud)
            {
                case 2400:
                    timeout <<= 3;   // Adjust timeout for baud rate 2400.
                    break;

                case 9600:
                    timeout <<= 1;   // Adjust timeout for baud rate 9600.
                    break;
            }

            // Example: 4800 baud matches no case and returns the base 14 ms unchanged.
            return timeout;
        }


        // --------------------------------------------------------------------
        public static int AnalyseTelegramFraction(byte[] data, int offset = 0)
        {
            // A result of -1 means the length is not known yet. Receive then keeps reading until
            // the port is empty and ReceiveTimeout runs out, and it asks again after each read
            // that brings bytes.
            int length = -1;
            int position = offset;

            // A null or empty array, or an offset past the end, gives -1.
            if (position < (data?.Length ?? 0))
            {
                // Only two start bytes are recognised. A short frame starting with 0x10 is not
                // handled and gives -1, so Receive finds its end by timeout.
                if ((int)EnumConstants.ResponseOk == data[offset])
                {
                    length = 1;
                }
                else if (((int)EnumConstants.LongFrame == data[offset])
                      && ((offset + 4) < data.Length))
                {
                    // Both length bytes must agree and the second 0x68 must be present. Otherwise
                    // the frame is treated as unknown and -1 is returned.
                    if (((int)EnumConstants.LongFrame == data[offset + 3]) && (data[offset + 1] == data[offset + 2]))
                    {
                        // Example: L = 0x03 gives 4 + 3 + 2 = 9, which is the four header bytes,
                        // C, A and CI, then checksum and stop. With fewer than five bytes from the
                        // offset the method returns -1, and Receive calls it again once more bytes
                        // have arrived.
                        length = 4 + data[offset + 1] + 2;
                    }
                }
            }

            return length;
        }


        /// <summary>
        /// Runs the logger export test with a fixed port number, speed and address.
        /// Test_LoggerExport is marked Conditional on DEBUG, so builds without that symbol drop the
        /// call and this method does nothing there.
        /// </summary>
        [Obsolete]
        // --------------------------------------------------------------------
        public static void ManualTests()
        {
            // Passed to Test_LoggerExport as nr, which hands it on to the Communicator
            // constructor.
            byte nr = 14;
            uint speed = 2400;
            byte primaryAddress = 100;

            byte primaryAddress1 = 101;

            Test_LoggerExport(nr, speed, primaryAddress);
        }

        /// <summary>
        /// Builds one logger selection payload per index from first to last, after clamping the
        /// range to 0..500. Entry i of the list belongs to index first + i.
        /// </summary>
        [Obsolete]
        public static List<byte[]> LoggerSelectionTelegrams(int first, int last)
        {
            // Stays null when first is greater than last after clamping. For example, first 600
            // and last 700 become 600 and 500.
            List<byte[]> telegrams = null;

            // Example: first -5 and last 600 become 0 and 500, which gives 501 payloads.
            first = Math.Max(0, first);
            last = Math.Min(500, last);

            if (first <= last)
            {
                // The two templates are overwritten in every iteration. Each result must therefore
                // be cloned before it is added, or all list entries would share the last values.
                byte[] templateBelow100 = { 0x51, 0x00, 0x00, (0x00 << 3), 0x7e };
                // Used from index 413 on. Its extra 0x01 before the final 0x7E makes these
                // payloads six bytes long instead of five.
                byte[] templateAbove100 = { 0x51, 0x00, 0x00, (0x00 << 3), 0x01, 0x7e };

                telegrams = new List<byte[]>();

                for (int index = first; index <= last; index++)
                {
                    byte[] telegram = null;
                    // Worked example for index 1: loggerId 4, bpyte2 2, bpyte3 0. This yields 51
                    // 88 82 03 7E.
                    int loggerId = index + 3;
                    int bpyte2 = loggerId >> 1;
                    // Grows by one every 32 logger ids and feeds byte 3. Example: index 100 gives
                    // loggerId 103, bpyte3 3 and byte 3 = 6. Index 413 gives loggerId 416, bpyte3
                    // 13 and byte 3 = 0x7F + 13 - 0x0C = 0x80.
                    int bpyte3 = loggerId >> 5;

                    // From index 413 on, the six-byte template is used and byte 3 is derived from
                    // bpyte3 with a different offset.
                    if (index < 413)
                    {
                        telegram = templateBelow100;

                        // Index 412, the last one on this path, gives loggerId 415, bpyte3 12 and
                        // byte 3 = 15.
                        telegram[3] = (byte)(3 + bpyte3);
                    }
                    else
                    {
                        telegram = templateAbove100;

                        telegram[3] = (byte)(0x7f + bpyte3 - 0x0c);
                    }

                    // Byte 1 alternates between 0xC8 for even and 0x88 for odd logger numbers.
                    telegram[1] = (byte)(index % 2 == 0 ? 0xc8 : 0x88);
                    // Only the low four bits of loggerId >> 1 reach byte 2, so the value repeats
                    // every 32 logger ids.
                    telegram[2] = (byte)(0x80 + (bpyte2 & 0x0f));

                    telegrams.Add((byte[])telegram.Clone());
                }
            }

            return telegrams;
        }

        // --------------------------------------------------------------------
        [Obsolete]
        public static Byte[] GetPayload(byte[] telegram)
        {
            // Converts the raw bytes with Byte.Array and delegates, so validation and extraction
            // happen only in the Byte[] overload.
            return GetPayload(Byte.Array(telegram));
        }


        // --------------------------------------------------------------------
        [Obsolete]
        public static bool IsValid(byte[] telegram)
        {
            // Converts with Byte.Array and delegates to the Byte[] overload, which also sets
            // LastErrorMessageStatic.
            return IsValid(Byte.Array(telegram));
        }

        // --------------------------------------------------------------------
        public static bool IsValid(Byte[] telegram)
        {
            // The result stays false unless a check passes. A telegram of two or more bytes whose
            // first byte is neither 0x10 nor 0x68 also returns false, but with an empty error
            // message.
            bool valid = false;
            // A null telegram counts as length 0 and takes the empty branch at the end.
            int telegramLength = telegram?.Length ?? 0;

            if (0 < telegramLength)
            {
                // The message is cleared first, because the checks below use an empty message to
                // mean that every check so far passed.
                LastErrorMessageStatic = "";

                if (1 == telegramLength)
                {
                    // A one-byte telegram is valid only as 0xE5 or 0xA2. The error message names
                    // only 0xE5 as expected.
                    valid = ((OK == telegram[0]) || (OK_DEPRECATED == telegram[0]));

                    if (!valid)
                    {
                        LastErrorMessageStatic = "M-Bus telegram is invalid."
                                         + " Expected " + OK.ToHex() + ", but found " + telegram[0].ToHex() + ".";
                    }
                }
                else if ((SHORT_FRAME == telegram[0]) || (LONG_FRAME == telegram[0]))
                {
                    // Short/Long telegram.

                    if (LONG_FRAME == telegram[0])
                    {
                        // Long telegram.
                        if (telegramLength < 9)
                        {
                            // Nine bytes is the smallest long frame: 0x68, L, L, 0x68, C, A, CI,
                            // checksum and stop. This check comes first, so the reads at indices 1
                            // to 3 below stay inside the array.
                            LastErrorMessageStatic = "M-Bus long telegram is incomplete : " +
                                                        Byte.ToHex(telegram) + ".";
                        }
                        else if (LONG_FRAME != telegram[3])
                        {
                            LastErrorMessageStatic = "M-Bus long telegram is invalid. Second marker for long telegram is missing:"
                                         + " expected 0x" + LONG_FRAME.ToHex() + ", but found 0x" + telegram[3].ToHex() + ".";
                        }
                        else if (telegram[1] != telegram[2])
                        {
                            LastErrorMessageStatic = "M-Bus long telegram is invalid. Length mismatch:"
                                         + " expected " + telegram[1].ToHex() + ", but found " + telegram[2].ToHex() + ".";
                        }
                    }

                    // Short frames reach this point, and so do long frames that passed the header
                    // checks. A short frame is not length-checked here. CalculateChecksum throws
                    // for any length other than five, and IsValid does not catch that exception,
                    // so it reaches the caller.
                    if (String.IsNullOrEmpty(LastErrorMessageStatic))
                    {
                        // Short or long telegram.

                        if (EOT != telegram[telegramLength - 1])
                        {
                            LastErrorMessageStatic = "M-Bus telegram is invalid."
                                         + " Termination marker is missing: expected " + EOT.ToHex()
                                         + ", but found " + telegram[telegramLength - 1].ToHex() + ".";
                        }
                        else
                        {
                            // The checksum is computed over a plain byte[] copy. Passing the real
                            // length lets CalculateChecksum reject a frame whose L field does not
                            // match its size.
                            Byte checksum = CalculateChecksum(Byte.Array(telegram, 0, -1, false), (byte)telegramLength);

                            // The checksum byte sits right before the stop byte. Example: the
                            // short frame 10 7B 64 DF 16 sums 0x7B + 0x64 = 0xDF, which matches.
                            if (checksum != telegram[telegramLength - 2])
                            {
                                LastErrorMessageStatic = "M-Bus telegram is invalid. Checksum mismatch:"
                                             + " expected " + checksum.ToHex()
                                             + ", but found " + telegram[telegramLength - 2].ToHex() + ".";
                            }
                            else
                            {
                                valid = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Null and zero-length input both end here, and valid stays false.
                LastErrorMessageStatic = "M-Bus telegram is empty.";
            }

            return valid;
        }

        // --------------------------------------------------------------------
        public static Byte CalculateChecksum(byte[] telegram, byte telegramLength)
        {
            // Returned as 0 when the telegram is null or empty, without any check or exception.
            var checksum = new Byte(0);
            // For long frames the sum starts at C, at index 4, after 0x68, L, L, 0x68. Short
            // frames set it to 1 below.
            byte position = 0x04;

            if ((null != telegram) && (0 != telegram.Length))
            {
                if ((int)EnumConstants.ShortFrame == telegram[0])
                {
                    // short fram found
                    position = 1;
                    // A short frame is always five bytes. Any other length is turned into 0 so
                    // that the check below throws.
                    telegramLength = (byte)((5 == telegramLength) ? 5 : 0);
                }
                else if ((int)EnumConstants.LongFrame == telegram[0])
                {
                    // long fram found
                    int length = 0x04 + telegram[1] + 0x02;

                    // For a long frame, the given length must equal 6 + L. A mismatch also becomes
                    // 0 and throws.
                    telegramLength = (byte)((length == telegramLength) ? telegramLength : 0);
                }

                // Short frames of the wrong size throw here, and so do long frames whose size is
                // not 6 + L. Example: 68 03 03 68 with telegramLength 9 passes, because 4 + 3 + 2
                // = 9.
                if (0 == telegramLength)
                {
                    throw new Exception("No M-Bus telegram.");
                }

                // Frames longer than five bytes must repeat the length byte. This catches a first
                // byte that is neither 0x10 nor 0x68 only when bytes 1 and 2 differ.
                if ((5 < telegramLength) && (telegram[1] != telegram[2]))
                {
                    throw new Exception("Header of the M-Bus telegram is damaged.");
                }

                // calculate checksum
                for (; position < (telegramLength - 0x02); position++)
                {
                    // The loop stops before checksum and stop. Example: 68 03 03 68 53 64 50 cs 16
                    // adds indices 4 to 6, which are C, A and CI.
                    checksum += telegram[position];
                }
            }

            Debug.WriteLine($"Checksum is 0x{Byte.ToHex(checksum)}", "");

            return checksum;
        }

        // --------------------------------------------------------------------
        public static Byte[] GetPayload(Byte[] telegram)
        {
            // Stays null when the telegram is invalid, when it is shorter than the computed data
            // end, or when an exception is caught.
            Byte[] payload = null;

            try
            {
                if (IsValid(telegram))
                {
                    // A valid one-byte reply comes back as a new one-element array, so the result
                    // is never the input array itself.
                    if (1 == telegram.Length)
                    {
                        payload = new Byte[] { telegram[0] };
                    }
                    else
                    {
                        // IsValid went through CalculateChecksum, which throws unless the size
                        // equals 6 + L. For a long frame this value therefore equals
                        // telegram.Length.
                        int length = telegram[1] + 0x04 + 0x02; // length of payload data and control-information + length of rest of telegram.
                        // 19 = 4 header bytes + C, A and CI + the 12-byte fixed data header.
                        int pos = 19;   // start of payload data.
                        // Example: L = 0x2D gives length 51, so 51 - 19 - 2 = 30 data bytes before
                        // checksum and stop.
                        int payloadLength = length - pos - 2;   // length is stored behind CI, minus length of telegram header.

                        // When byte 19 is 0x0D, the data starts at 23 and its length is taken from
                        // byte 22 instead of from L.
                        if ((22 < telegram.Length) && (VARIABLE_LENGTH_FIELD == telegram[19]))
                        {
                            pos = 23;
                            payloadLength = (int)telegram[22];
                        }

                        // Example: L = 0x2D gives length 51, and with pos 19 and 30 data bytes, 49
                        // < 55 passes. With 0x0D at index 19 and 40 at index 22, 23 + 40 = 63 is
                        // not below 55, so nothing is cut and the message is set instead.
                        if ((pos + payloadLength) < (length + 4))
                        {
                            payload = Array.SubArray<Byte>(telegram, pos, payloadLength);

                            Debug.WriteLine($"Telegram data ({payload.Length} bytes) : [{Byte.ToHex(payload)}].", "");
                        }
                        else
                        {
                            // The figure in the message is pos + payloadLength - 4, which is 59 in
                            // the second example above.
                            LastErrorMessageStatic = $"Telegram ({length} bytes) is shorter than calculated length ({pos + payloadLength - 4} bytes).";
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions that CalculateChecksum throws through IsValid also end here, for
                // example for a short frame of the wrong size. Payload then stays null.
                LastExceptionStatic = exception;

                LastErrorMessageStatic = "Exception caught while extracting payload from M-Bus telegram";

                Debug.WriteLine($"{exception.Message}\n in {MethodInfo.GetCurrentMethod()}\n{LastErrorMessageStatic}");
                
                LastErrorMessageStatic += ", message = '" + exception.Message + "'.";
            }

            return payload;
        }

        /// <summary>
        /// Runs the parser over a whole telegram and returns an aligned text table. Line 0 is the
        /// column header, line 1 is a rule, and each data record follows with a 1-based number.
        /// Records without data are skipped. A telegram with no records still yields the header and
        /// the rule.
        /// </summary>
        public static string[] DecodeMBusTelegram(byte[] telegram, string separator = " ｜ ")
        {
            // The header row makes the record count at least one, so a non-null array comes back
            // whenever no exception is thrown. The telegram must not be null, because its Length
            // is read.
            String[] lines = null;

            var parserParameters = new Dradatia.MBusParser.Engine.ParserParameters();
            // Keeps BCD leading zeros in the parsed values. The comparison below trims them
            // itself, and only for values that look like plain integers.
            parserParameters.PreserveLeadingZeroesForBcdCodedValues = true;

            var dissector = new Dradatia.MBusParser.Engine.MbusApplicationLayerDissector(parserParameters);

            var telegramNode = new Dradatia.MBusParser.Engine.NodeTelegram(telegram);
            // The node covers the whole array. The caller passes payload bytes, not the full
            // frame.
            telegramNode.StartPos = 0;
            telegramNode.Length = telegram.Length;

            // After this call the data records are children of telegramNode. The loop below uses
            // only NodeDataRecord children and ignores other node kinds.
            dissector.FullFrameDissect(telegramNode);

            // Must match the number of names in fields and the indices 0 to 10 set for each
            // record.
            int fieldCount = 11;
            var records = new List<String[]>();
            // Two columns are titled Unit. The first shows Subunit and the sixth shows the
            // measurement unit.
            var fields = new String[]{ "Unit", "Nr", "Tariff", "Function", "Value", "Unit", "Description", "Pos.", "DIF", "VIF", "Raw Data" };
            // Column widths start at the header text length and grow to the widest value, so the
            // padding below lines everything up.
            var lengths = new int[fieldCount];

            // The header array is stored as records[0] and is padded in place before output.
            records.Add(fields);

            for (int column = 0; column < fieldCount; column ++)
            {
                // Example: the Description column starts with width 11 and Raw Data with width 8.
                lengths[column] = fields[column].Length;
            }

            foreach (Dradatia.MBusParser.Engine.Node node in telegramNode.Children)
            {
                if (node is Dradatia.MBusParser.Engine.NodeDataRecord nodeRecord)
                {
                    var record = nodeRecord.DataRecord;

                    // Records without a data record, or with an empty data field, produce no row.
                    // Row numbers therefore count only the printed records.
                    if ((null == record) || (record.DataField == Dradatia.MBusParser.Engine.DifDataField.None))
                    {
                        continue;
                    }

                    // Offset of the record within the array passed in. When Test_LoggerExport
                    // calls this, that array is the payload.
                    string pos = nodeRecord.AbsStartPos.ToString();
                    string rawData = BaseLibrary.Byte.ToHex(nodeRecord.RawDataRelevantOriginal.ToArray(), " ");

                    // Function values not listed below leave this column empty.
                    string func = "";

                    // Some labels carry a trailing space, and it counts toward the column width.
                    switch (record.FunctionField)
                    {
                        case Dradatia.MBusParser.Engine.DifFunctionField.Invalid:   // "Invalid "
                            func = "Invalid ";
                            break;

                        case Dradatia.MBusParser.Engine.DifFunctionField.InstantaneousValue:   // "Instant"
                            func = "Instant";
                            break;

                        case Dradatia.MBusParser.Engine.DifFunctionField.MaximumValue:
                            func = "Maximum ";
                            break;

                        case Dradatia.MBusParser.Engine.DifFunctionField.MinimumValue:
                            func = "Minimum";
                            break;

                        case Dradatia.MBusParser.Engine.DifFunctionField.ValueDuringErrorState:
                            func = "Error Value ";
                            break;
                    }

                    var fieldValues = new String[fieldCount];

                    // Subunit, storage number and tariff are shown as the parser's numbers
                    // converted to text.
                    fieldValues[0] = record.Subunit.ToString();
                    fieldValues[1] = record.StorageNr.ToString();
                    fieldValues[2] = record.Tariff.ToString();
                    fieldValues[3] = func;

                    // The trimmed copies serve only the comparison and the bracketed base value.
                    // In the other cases the untrimmed Value or BaseValue is shown.
                    string trimmedValue = record.Data.Value;
                    string trimmedBase = record.Data.BaseValue;

                    // Leading zeros are stripped only from values without a decimal separator.
                    // This keeps 0.5 intact but lets 0012 and 12 compare equal.
                    if (!trimmedValue.Contains(",") && !trimmedValue.Contains("."))
                    {
                        // Example: 0012 becomes 12, while 0,5 keeps its leading zero. A value made
                        // only of zeros becomes an empty string.
                        trimmedValue = trimmedValue.TrimStart('0');
                    }

                    if (!trimmedBase.Contains(",") && !trimmedBase.Contains("."))
                    {
                        trimmedBase = trimmedBase.TrimStart('0');
                    }

                    // When the scaled and base values agree, only one is shown. Otherwise the base
                    // value follows in brackets.
                    if (trimmedValue.Equals(trimmedBase))
                    {
                        // E.g.: Unit = ""
                        fieldValues[4] = record.Data.BaseValue;
                    }
                    else
                    {
                        // Example: Value 1.5 and BaseValue 15 give 1.5 (15).
                        fieldValues[4] = record.Data.Value + " (" + trimmedBase + ")";
                    }

                    if (record.Data.Unit.Equals(record.Data.BaseUnit))
                    {
                        fieldValues[5] = record.Data.BaseUnit;
                    }
                    else
                    {
                        // Without a base unit, the trimmed value replaces the bracketed form set
                        // above.
                        if (String.IsNullOrEmpty(record.Data.BaseUnit))
                        {
                            fieldValues[4] = trimmedValue;
                            fieldValues[5] = record.Data.Unit;
                        }
                        else
                        {
                            // Example: Unit kWh and BaseUnit Wh give kWh (Wh).
                            fieldValues[5] = record.Data.Unit + " (" + record.Data.BaseUnit + ")";
                        }
                    }

                    // Text of the VIF code as the parser describes it.
                    fieldValues[6] = record.Data.VifCode.Description;
                    fieldValues[7] = pos;
                    fieldValues[8] = record.DIF;
                    fieldValues[9] = record.VIF;
                    fieldValues[10] = rawData;

                    // The array is stored before nulls are replaced below. The list keeps the same
                    // array, so the replacements also appear in the output.
                    records.Add(fieldValues);

                    for (int column = 0; column < fieldCount; column++)
                    {
                        // The parser can leave a field null. It becomes "" so that the width check
                        // and PadRight never meet null.
                        if (null == fieldValues[column])
                        {
                            fieldValues[column] = "";
                        }

                        // Example: a Raw Data cell of 20 characters widens that column from 8 to
                        // 20.
                        if (lengths[column] < fieldValues[column].Length)
                        {
                            lengths[column] = fieldValues[column].Length;
                        }
                    }
                }
            }

            int count = records.Count;

            // Always true, because the header row is in the list.
            if (0 < count)
            {
                // One extra line is needed for the rule under the header. Record i therefore goes
                // to lines[i + 1].
                lines = new string[count + 1];

                int line = 0;
                var names = records[line];

                for (int column = 0; column < fieldCount; column++)
                {
                    // Padding changes the header strings in place, so all width checks must come
                    // before this point.
                    names[column] = names[column].PadRight(lengths[column]);
                }

                // The header line puts three spaces where the row numbers go, then the padded
                // names joined by the separator.
                lines[line++] = "   " + separator + String.Join(separator, names);
                // The rule is exactly as wide as the header line, including the three-character
                // number column.
                lines[line] = "".PadRight(lines[0].Length, '⎯');

                // Starts at 1 because records[0] is the header. Example: two printed records give
                // count 3 and four lines, which are the header, the rule and rows numbered 1 and
                // 2.
                for (line = 1; line < count; line++)
                {
                    var fieldValues = records[line];

                    for (int column = 0; column < fieldCount; column++)
                    {
                        fieldValues[column] = fieldValues[column].PadRight(lengths[column]);
                    }

                    // The record index is right-aligned in three characters, matching the three
                    // spaces in front of the header.
                    lines[line + 1] = line.ToString().PadLeft(3) + separator + String.Join(separator, fieldValues);
                }
            }

            return lines;
        }

        // --------------------------------------------------------------------
        public static string LogInformation(String message, String context, MethodBase method, Thread thread)
        {
            // The method and thread arguments are not used, and only an empty or non-empty context
            // changes the text. Example: context Close and message done give Close :, a line
            // break, then done.
            string logMessage = "";

            if (String.IsNullOrEmpty(context))
            {
                logMessage = message;
                Debug.WriteLine(logMessage);
            }
            else
            {
                logMessage = context + " :\n" + message;
                Debug.WriteLine(logMessage);
            }

            return logMessage;
        }

        // --------------------------------------------------------------------
        public static string LogMethod(String message, MethodBase method, Thread thread)
        {
            // The thread argument is not used. With a method, the text starts with its declaring
            // type and name, for example TestLibrary.Receive(..) : followed by the message.
            string logMessage = "";

            if (null == method)
            {
                logMessage = message;
                Debug.WriteLine(logMessage);
            }
            else
            {
                logMessage = method.DeclaringType.Name + "." + method.Name + "(..) : "
                           + message;

                Debug.WriteLine(logMessage);
            }

            return logMessage;
        }

        // --------------------------------------------------------------------
        public static string LogError(String message, MethodBase method, Thread thread)
        {
            // Formats exactly like LogMethod. Only the method name tells errors apart at the call
            // site.
            string logMessage = "";

            if (null == method)
            {
                logMessage = message;
                Debug.WriteLine(logMessage);
            }
            else
            {
                logMessage = method.DeclaringType.Name + "." + method.Name + "(..) : "
                           + message;

                Debug.WriteLine(logMessage);
            }

            return logMessage;
        }

        // --------------------------------------------------------------------
        public static string LogException(Exception exception, MethodBase method, Thread thread, string context = null)
        {
            // The thread argument is not used. With a method, context is inserted even when it is
            // null, and C# string concatenation turns null into nothing. The exception must not be
            // null, since its Message is read.
            string logMessage = "";

            if (null == method)
            {
                if (String.IsNullOrEmpty(context))
                {
                    logMessage = "\n >>> Exception <<<\n" + exception.Message + "\n";
                }
                else
                {
                    logMessage = context + "\n >>> Exception <<<\n" + exception.Message + "\n";
                }
                
               Debug.WriteLine(logMessage);
            }
            else
            {
                logMessage = method.DeclaringType.Name + "." + method.Name + "(..) : "
                           + context + "\n >>> Exception <<<\n" + exception.Message + "\n";

                Debug.WriteLine(logMessage);
            }

            return logMessage;
        }

        // --------------------------------------------------------------------
        public static string LogBinary(byte[] data, MethodBase method, Thread thread)
        {
            string logMessage = "";
            // Uses the id of the calling thread, not the thread argument, padded to two digits,
            // for example [Thread 07].
            string threadPrefix = $"[Thread {Thread.CurrentThread.ManagedThreadId:D2}]";

            // The method must not be null here, because DeclaringType and Name are read without a
            // check.
            logMessage = threadPrefix + " - " + method.DeclaringType.Name + "." + method.Name + "(..) : "
                       + "Data = [" + BaseLibrary.Byte.ToHex(data, " ") + "]";

            Debug.WriteLine(logMessage);

            return logMessage;
        }

        // --------------------------------------------------------------------
        public static string ToHex(byte[] data, int startIndex, int length)
        {
            // Returns an empty string for null or empty data.
            string hex = "";

            if (null != data)
            {
                int index = Math.Max(0, startIndex);
                // A negative length means up to the end. Example: five bytes, start 1 and length
                // -1 give size 4, and length 10 is cut to the 4 bytes that remain.
                int size = (length < 0) ? data.Length - index : Math.Min(data.Length - index, length);

                // BitConverter joins bytes with hyphens. They are replaced by spaces, so 7B-64
                // becomes 7B 64.
                hex = ((null != data) && (0 != data.Length)) ? BitConverter.ToString(data, index, size).Replace("-", " ") : "";
            }

            return hex;
        }

        // --------------------------------------------------------------------
        [Conditional("DEBUG")]
        internal static void Test_LoggerTelegrams(int first, int last)
        {
            // List entry number - first belongs to logger number only when first and last already
            // lie within 0..500, because the list is built from the clamped range.
            List<byte[]> telegrams = LoggerSelectionTelegrams(first, last);

            for(var number = first; number <= last; number++)
            {
                var telegram = telegrams[number - first];

                Debug.WriteLine($" #{number:D3} -> [{ToHex(telegram, 0, telegram.Length)}]");
            }
        }

        // --------------------------------------------------------------------
        [Conditional("DEBUG")]
        internal static void Test_LoggerExport(byte nr, uint speed, byte primaryAddress)
        {
            // Only loggers 1 to 3 are exported. Their payloads are built once, before the port is
            // opened.
            int first = 1;
            int last = 3;
            List<byte[]> numberTelegrams = LoggerSelectionTelegrams(first, last);

            // The static log hooks are set before the Communicator is created.
            Communicator.LogStaticInfo = LogInformation;
            Communicator.LogStaticError = LogError;
            Communicator.LogStaticException = LogException;

            SerialComPort.LogInformation = LogInformation;
            SerialComPort.LogStaticError = LogError;
            SerialComPort.LogStaticException = LogException;

            Debug.WriteLine($"Read Logger Data [{first} - {last}]");

            // The using block disposes the Communicator after all three loggers have been handled.
            using (Communicator communicator = new Communicator(nr, speed))
            {
                communicator.LogError = LogError;
                communicator.LogException = LogException;

                // Each logger gets a select request, a data request and a 500 ms pause, and is
                // shown as index + first.
                for (int index = 0; index < numberTelegrams.Count; index++)
                {
                    if (null != numberTelegrams[index])
                    {
                        Debug.WriteLine($"Select Logger #{index + first:D2} -> [{ToHex(numberTelegrams[index], 0, numberTelegrams[index].Length)}]");
                    }
                    else
                    {
                        Debug.WriteLine("NULL");
                    }

                    string name = "";
                    // This initial request is replaced before anything is sent.
                    byte[] request = new byte[] { 0x10, 0x40, primaryAddress, 0x00, 0x16 };
                    byte[] response = null;
                    // The one-byte reply expected for the selection request.
                    byte[] ack = new byte[] { 0xe5 };
                    int waitForAck = 50;
                    Communicator.Command command = null;
                    bool success = false;

                    // ------------------------------------------------
                    name = $"Select Logger[{first+index}]";
                    // L = 7 counts C, A and the five selection bytes. Only the first five bytes of
                    // each payload fit, so the sixth byte of the long template is not sent.
                    request = new byte[] { 0x68, 0x07, 0x07, 0x68, 0x73, primaryAddress, 0, 0, 0, 0, 0, 0, 0x16 };
                    // Bytes 6 to 10 take the payload, and the sum below covers them. Example:
                    // logger 1 with primaryAddress 100 gives 0x73 + 0x64 + 0x51 + 0x88 + 0x82 +
                    // 0x03 + 0x7E = 691, which the byte cast stores as 0xB3.
                    request[6] = numberTelegrams[index][0];
                    request[7] = numberTelegrams[index][1];
                    request[8] = numberTelegrams[index][2];
                    request[9] = numberTelegrams[index][3];
                    request[10] = numberTelegrams[index][4];
                    // The checksum sums C, A and data, and the cast keeps the low eight bits.
                    request[11] = (byte)(request[4] + request[5] + request[6] + request[7] + request[8] + request[9] + request[10]);

                    Debug.WriteLine($" XXX XXX XXX  --- START --- Logger Export (Request #{index} : {name}) XXX XXX XXX");

                    // On success, response is the ack array passed in, so the log prints that
                    // array.
                    success = communicator.Request(request, ack, name);
                    response = success ? ack : null;

                    Debug.WriteLine($"  >>> {name} [{ToHex(request, 0, request.Length)}] " + (success ? "returned : [" + ToHex(response, 0, response.Length) + "]" : "failed") + ".\n");

                    // ------------------------------------------------
                    name = "Send request UD2";

                    // SND_UD2.
                    request = new byte[] { 0x10, 0x5B, primaryAddress, 0x00, 0x16 };
                    // A short-frame checksum is C + A.
                    request[3] = (byte)(request[1] + request[2]);

                    // This overload takes AnalyseTelegramFraction as its length function and hands
                    // the reply back through the out parameter. For primaryAddress 100 the
                    // checksum above is 0x5B + 0x64 = 0xBF.
                    success = communicator.Request(request, AnalyseTelegramFraction, out response, name);

                    Debug.WriteLine($"  >>> {name} [{ToHex(request, 0, request.Length)}] " + (success ? "returned : [" + ToHex(response, 0, response.Length) + "]" : "failed") + ".");

                    if (success)
                    {
                        // GetPayload strips the header, so the parser gets data records only.
                        string[] lines = DecodeMBusTelegram(Byte.Array(GetPayload(response), 0, -1, false), " ｜ ");

                        foreach (var line in lines)
                        {
                            Debug.WriteLine(line);
                        }
                    }

                    // Pause of 500 ms before the next logger is selected.
                    Thread.Sleep(500);

                    Debug.WriteLine($" XXX XXX XXX  ---- END ---- Logger Export (Request #{index} : {name}) XXX XXX XXX\n");
                }
            }
        }

        // --------------------------------------------------------------------
        [Conditional("DEBUG")]
        [Obsolete]
        internal static void Test_Communicator(byte nr, uint speed, byte primaryAddress1, byte primaryAddress2)
        {
            SerialComPort.LogStaticError = LogError;
            SerialComPort.LogStaticException = LogException;

            // Short frame template whose byte 3 is overwritten with the checksum C + A. Example:
            // address 100 gives 0x7B + 0x64 = 0xDF.
            byte[] request = new byte[] { 0x10, 0x7b, primaryAddress1, 0x00, 0x16 };
            int waitForAck = 50;
            Communicator.Command.EnumRequestType type;
            Communicator communicator = new Communicator(nr, speed);
            Communicator.Command command = null;

            // The checksum is computed once here and again in the loop below, because byte 2
            // changes there.
            request[3] = (byte)(request[1] + request[2]);

            communicator.LogInfo = LogInformation;
            communicator.LogError = LogError;
            communicator.LogException = LogException;

            communicator.LogPort(LogInformation, LogError, LogException, LogMethod, LogBinary, LogInformation, LogInformation);

            // ------------------------------------------------
            Debug.WriteLine(" XXX XXX XXX --- Synchronous Execution Start --- XXX XXX XXX");

            // Synchronous run: Execute gets the request type and no callback.
            type = Communicator.Command.EnumRequestType.Synchron;

            command = communicator.Execute(request, type, "Send request UD2", AnalyseTelegramFraction);
            Thread.Sleep(500);

            if (null != command)
            {
                Debug.WriteLine(command.GetDebugInfo());
            }

            Debug.WriteLine(" XXX XXX XXX  --- Synchronous Execution End ---  XXX XXX XXX\n");

            // ------------------------------------------------
            Debug.WriteLine(" XXX XXX XXX --- Asynchronous Execution Start --- XXX XXX XXX");

            type = Communicator.Command.EnumRequestType.Asynchron;

            // Asynchronous run: Execute gets On_ExecutedCommand as callback, and FetchResult is
            // then called with the returned command.
            command = communicator.Execute(request, "Send request UD2", AnalyseTelegramFraction, On_ExecutedCommand);
            command = communicator.FetchResult(command);

            Thread.Sleep(500);

            if (null != command)
            {
                Debug.WriteLine(command.GetDebugInfo());
            }

            Debug.WriteLine(" XXX XXX XXX  --- Asynchronous Execution End ---  XXX XXX XXX\n");

            // ------------------------------------------------
            Debug.WriteLine(" XXX XXX XXX --- Parallel Execution Start --- XXX XXX XXX");

            // Twelve commands are queued back to back and fetched after a 500 ms pause.
            var commands = new Communicator.Command[12];

            for(int index = 0; index < commands.Length; index++)
            {
                // Even commands go to the first address and odd commands to the second. This tests
                // whether responses come back to the right command.
                request[2] = ((0 == index % 2)) ? primaryAddress1 : primaryAddress2;
                request[3] = (byte)(request[1] + request[2]);

                commands[index] = communicator.Execute(request, "Send request UD2", AnalyseTelegramFraction, On_ExecutedCommand);
            }

            Thread.Sleep(500);

            for (int index = 0; index < commands.Length; index++)
            {
                command = communicator.FetchResult(commands[index]);

                if (null != command)
                {
                    // Response is read at indices 5 and 15 without a length check, so each fetched
                    // command needs a Response of at least 16 bytes here.
                    Debug.WriteLine($"Primary Addr. Req. : {command.Request[2]}");
                    // In a long-frame response, byte 5 is the address field.
                    Debug.WriteLine($"Primary Addr. Resp.: {command.Response[5]}");
                    Debug.WriteLine($"Access Counter     : {command.Response[15]}");

                    Debug.WriteLine(command.GetDebugInfo());
                }
            }

            Debug.WriteLine(" XXX XXX XXX  --- Parallel Execution End ---  XXX XXX XXX\n");

            // Shutdown is called at the end, since this routine uses no using block.
            communicator.Shutdown();
        }

        // --------------------------------------------------------------------
        [Conditional("DEBUG")]
        [Obsolete]
        internal static void Test_CommunicatorSynchron(byte nr, uint speed, byte primaryAddress)
        {
            // Only the static error hooks of SerialComPort are set. The Communicator gets its own
            // hooks after it is constructed.
            SerialComPort.LogStaticError = LogError;
            SerialComPort.LogStaticException = LogException;

            byte[] request = new byte[] { 0x10, 0x7b, primaryAddress, 0x00, 0x16 };
            int waitForAck = 50;
            Communicator.Command.EnumRequestType type;
            Communicator communicator = new Communicator(nr, speed);
            Communicator.Command command = null;

            request[3] = (byte)(request[1] + request[2]);

            communicator.LogInfo = LogInformation;
            communicator.LogError = LogError;
            communicator.LogException = LogException;

            communicator.LogPort(LogInformation, LogError, LogException, LogMethod, LogBinary, LogInformation, LogInformation);

            Debug.WriteLine(" XXX XXX XXX --- Synchronous Execution Start --- XXX XXX XXX");

            type = Communicator.Command.EnumRequestType.Synchron;

            // Same synchronous call as in Test_Communicator, on a single address.
            command = communicator.Execute(request, type, "Send request UD2", AnalyseTelegramFraction);

            Thread.Sleep(500);

            if (null != command)
            {
                Debug.WriteLine(command.GetDebugInfo());
            }

            Debug.WriteLine(" XXX XXX XXX  --- Synchronous Execution End ---  XXX XXX XXX\n");

            communicator.Shutdown();
        }

        // --------------------------------------------------------------------
        [Conditional("DEBUG")]
        [Obsolete]
        internal static void Test_CommunicatorAsynchron(byte nr, uint speed, byte primaryAddress)
        {
            SerialComPort.LogStaticError = LogError;
            SerialComPort.LogStaticException = LogException;

            byte[] request = new byte[] { 0x10, 0x7b, primaryAddress, 0x00, 0x16 };
            int waitForAck = 50;
            Communicator.Command.EnumRequestType type;
            var communicator = new Communicator(nr, speed);
            Communicator.Command command = null;

            request[3] = (byte)(request[1] + request[2]);

            communicator.LogInfo = LogInformation;
            communicator.LogError = LogError;
            communicator.LogException = LogException;

            communicator.LogPort(LogInformation, LogError, LogException, LogMethod, LogBinary, LogInformation, LogInformation);

            Debug.WriteLine(" XXX XXX XXX --- Asynchronous Execution Start --- XXX XXX XXX");

            type = Communicator.Command.EnumRequestType.Asynchron;

            // Execute gets the callback, then FetchResult is called on the returned command before
            // the 500 ms pause.
            command = communicator.Execute(request, "Send request UD2", AnalyseTelegramFraction, On_ExecutedCommand);
            command = communicator.FetchResult(command);

            Thread.Sleep(500);

            if (null != command)
            {
                Debug.WriteLine(command.GetDebugInfo());
            }

            Debug.WriteLine(" XXX XXX XXX  --- Asynchronous Execution End ---  XXX XXX XXX\n");

            communicator.Shutdown();
        }

        // --------------------------------------------------------------------
        [Conditional("DEBUG")]
        [Obsolete]
        internal static void Test_CommunicatorParallel(byte nr, uint speed, byte primaryAddress)
        {
            SerialComPort.LogStaticError = LogError;
            SerialComPort.LogStaticException = LogException;

            byte[] request = new byte[] { 0x10, 0x7b, primaryAddress, 0x00, 0x16 };
            int waitForAck = 50;
            Communicator.Command.EnumRequestType type;
            Communicator communicator = new Communicator(nr, speed);
            Communicator.Command command = null;

            request[3] = (byte)(request[1] + request[2]);

            communicator.LogInfo = LogInformation;
            communicator.LogError = LogError;
            communicator.LogException = LogException;

            communicator.LogPort(LogInformation, LogError, LogException, LogMethod, LogBinary, LogInformation, LogInformation);

            Debug.WriteLine(" XXX XXX XXX --- Parallel Execution Start --- XXX XXX XXX");

            // Six commands with the same request and address are queued, and each one is fetched
            // after a 500 ms pause.
            var commands = new Communicator.Command[6];

            for(int index = 0; index < commands.Length; index ++)
            {
                commands[index] = communicator.Execute(request, "Send request UD2", AnalyseTelegramFraction, On_ExecutedCommand);
            }

            Thread.Sleep(500);

            for (int index = 0; index < commands.Length; index++)
            {
                command = communicator.FetchResult(commands[index]);

                if (null != command)
                {
                    Debug.WriteLine($"Primary Addr. Req. : {command.Request[2]}");
                    // As in Test_Communicator, Response needs at least 16 bytes for these reads.
                    Debug.WriteLine($"Primary Addr. Resp.: {command.Response[5]}");
                    Debug.WriteLine($"Access Counter     : {command.Response[15]}");

                    Debug.WriteLine(command.GetDebugInfo());
                }
            }

            Debug.WriteLine(" XXX XXX XXX  --- Parallel Execution End ---  XXX XXX XXX\n");

            communicator.Shutdown();
        }

        // --------------------------------------------------------------------
        [Conditional("DEBUG")]
        [Obsolete]
        internal static void Test_CommunicatorAgain(byte nr, uint speed, byte primaryAddress)
        {
            Communicator.LogStaticInfo = LogInformation;
            Communicator.LogStaticError = LogError;
            Communicator.LogStaticException = LogException;

            SerialComPort.LogStaticError = LogError;
            SerialComPort.LogStaticException = LogException;

            string name = "Send request NKE";
            // Short frame with C 0x40. The checksum below is 0x40 plus the address, for example
            // 0xA4 for address 100.
            byte[] request = new byte[] { 0x10, 0x40, primaryAddress, 0x00, 0x16 };
            // Expected one-byte reply, passed to Request in each round.
            byte[] response = new byte[] { 0xe5 };
            int waitForAck = 50;
            Communicator.Command.EnumRequestType type;
            Communicator.Command command = null;

            request[3] = (byte)(request[1] + request[2]);

            // Three rounds each open and dispose a new Communicator, to test that the port can be
            // reopened.
            for (int run = 0; run < 3; run++)
            {
                // Dispose at the end of each using block runs before the next round's constructor
                // opens the same port number.
                using (Communicator communicator = new Communicator(nr, speed))
                {
                    communicator.LogInfo = LogInformation;
                    communicator.LogError = LogError;
                    communicator.LogException = LogException;

                    communicator.LogPort(LogInformation, LogError, LogException, LogMethod, LogBinary, LogInformation, LogInformation);

                    Debug.WriteLine($" XXX XXX XXX --- Synchronous Execution Start (Run #{run}) --- XXX XXX XXX");

                    type = Communicator.Command.EnumRequestType.Synchron;

                    // The same request and expected reply are used in all three rounds.
                    bool success = communicator.Request(request, response, name);

                    Debug.WriteLine($"  >>> {name} [{ToHex(request, 0, request.Length)}] " + (success ? $"returned : [{ToHex(response, 0, response.Length)}] (Success)" : "failed") + ".");

                    Thread.Sleep(500);

                    if (null != command)
                    {
                        Debug.WriteLine(command.GetDebugInfo());
                    }

                    Debug.WriteLine($" XXX XXX XXX  --- Synchronous Execution End (Run #{run}) ---  XXX XXX XXX\n");
                }
            }
        }

        /// <summary>
        /// Sends three requests in a row on one Communicator, each followed by a 500 ms pause. They
        /// are a long frame carrying CI 0x50, a data request read with AnalyseTelegramFraction, and
        /// the 0x40 short frame.
        /// </summary>
        [Obsolete]
        // --------------------------------------------------------------------
        [Conditional("DEBUG")]
        internal static void Test_SimulateCalveRa(byte nr, uint speed, byte primaryAddress)
        {
            Communicator.LogStaticInfo = LogInformation;
            Communicator.LogStaticError = LogError;
            Communicator.LogStaticException = LogException;

            SerialComPort.LogInformation = LogInformation;
            SerialComPort.LogStaticError = LogError;
            SerialComPort.LogStaticException = LogException;

            string name = "";
            byte[] request = new byte[] { 0x10, 0x40, primaryAddress, 0x00, 0x16 };
            byte[] response = null;
            byte[] ack = new byte[] { 0xe5 };
            int waitForAck = 50;
            Communicator.Command.EnumRequestType type;
            Communicator.Command command = null;
            bool success = false;

            using (Communicator communicator = new Communicator(nr, speed))
            {
                communicator.LogInfo = LogInformation;
                communicator.LogError = LogError;
                communicator.LogException = LogException;

                // The binary logger slot is passed as null here.
                communicator.LogPort(LogInformation, LogError, LogException, LogMethod, null, LogInformation, LogInformation);

                for (int index = 0; index < 3 ; index ++)
                {
                    switch (index)
                    {
                        case 0:
                            name = "Set Standard-Telegram";
                            // Standard-Anwender-Daten.
                            request = new byte[] { 0x68, 0x03, 0x03, 0x68, 0x53, primaryAddress, 0x50, 0x00, 0x16 };
                            // Checksum of C, A and CI. Example: address 100 gives 0x53 + 0x64 +
                            // 0x50 = 263, which the byte cast stores as 0x07.
                            request[7] = (byte)(request[4] + request[5] + request[6]);

                            Debug.WriteLine($" XXX XXX XXX  --- START --- Simulate CalveRa (Request #{index} : {name}) XXX XXX XXX");

                            success = communicator.Request(request, ack, name);
                            response = success ? ack : null;
                            break;

                        case 1:
                            name = "Send request UD2";
                            // SND_UD2.
                            request = new byte[] { 0x10, 0x5B, primaryAddress, 0x00, 0x16 };
                            request[3] = (byte)(request[1] + request[2]);

                            Debug.WriteLine($" XXX XXX XXX  --- START --- Simulate CalveRa (Request #{index} : {name}) XXX XXX XXX");

                            // Only this case reads a reply of variable length, using
                            // AnalyseTelegramFraction.
                            success = communicator.Request(request, AnalyseTelegramFraction, out response, name);
                            break;

                        case 2:
                            name = "Send NKE";
                            // SND_NKE
                            request = new byte[] { 0x10, 0x40, primaryAddress, 0x00, 0x16 };
                            request[3] = (byte)(request[1] + request[2]);

                            Debug.WriteLine($" XXX XXX XXX  --- START --- Simulate CalveRa (Request #{index} : {name}) XXX XXX XXX");

                            success = communicator.Request(request, ack, name);
                            response = success ? ack : null;
                            break;

                        default:
                            name = "n.a.";
                            request = null;
                            break;
                    }

                    // Cases 0 to 2 all set request, which ToHex reads through request.Length.
                    Debug.WriteLine($"  >>> {name} [{ToHex(request, 0, request.Length)}] " + (success ? "returned : [" + ToHex(response, 0, response.Length) + "]" : "failed") + ".");

                    Thread.Sleep(500);

                    Debug.WriteLine($" XXX XXX XXX  ---- END ---- Simulate CalveRa (Request #{index} : {name}) XXX XXX XXX\n");
                }
            }
        }

        // --------------------------------------------------------------------
        internal static void On_ExecutedCommand(Communicator.Command command)
        {
            // A null command yields an empty index in the text. The method info and thread are
            // passed, but LogInformation ignores them.
            LogInformation($"Command #{command?.Index} has been executed.", null, MethodInfo.GetCurrentMethod(), Thread.CurrentThread);
        }

        // --------------------------------------------------------------------
        [Conditional("DEBUG")]
        [Obsolete]
        internal static void Test_SerialComPort(byte nr, uint speed, byte primaryAddress, byte threadCount)
        {
            // Frame 0 of a new StackTrace is this method. It is used only for its name in the
            // prefix and for logging.
            MethodBase method = new StackTrace().GetFrame(0).GetMethod();
            int threadID = Thread.CurrentThread.ManagedThreadId;
            string prefix = $"[Thread {threadID:D2}] - ({method.Name}) ";
            string threadName = Thread.CurrentThread.Name;

            // Only an unnamed thread, such as the first caller, installs the static error hooks.
            // The worker threads started below are named, so they log their start and end instead.
            if (String.IsNullOrEmpty(threadName))
            {
                SerialComPort.LogStaticError = LogError;
                SerialComPort.LogStaticException = LogException;
            }
            else
            {
                LogInformation($" --- Thread {threadID:D2} '{threadName}' started ---", null, method, Thread.CurrentThread);
            }

            if (1 < threadCount)
            {
                // Example: threadCount 3 starts three threads, and each calls this method with
                // threadCount 1. The caller returns without waiting for them.
                for (int threadIndex = 0; threadIndex < threadCount; threadIndex++)
                {
                    Thread thread = new Thread(
                        () =>
                        {
                            Test_SerialComPort(nr, speed, primaryAddress, 1);
                        }
                    ) { Name = $"COM Client #{threadIndex}" };

                    thread.Start();
                }
            }
            else
            {
                // Each worker builds its own SerialComPort with the same number and speed.
                SerialComPort comPort = new SerialComPort(nr, speed);

                comPort.LogInfo = LogInformation;
                // AnalyseTelegramFraction lets the port object find the end of a long-frame reply.
                comPort.GetTelegramLength = TestLibrary.AnalyseTelegramFraction;

                byte[] request = new byte[] { 0x10, 0x7b, primaryAddress, 0x00, 0x16 };
                byte[] response;
                int iterations = 3;
                var responses = new List<byte[]>();

                request[3] = (byte)(request[1] + request[2]);

                for (int iteration = 1; iteration <= iterations; iteration++)
                {
                    Debug.WriteLine($"[Thread {threadID:D2}] -------------------------------- Thread {threadID:D2} - Loop #{iteration} Start");

                    // Three sequential requests on one port object. The responses are printed only
                    // after all are sent.
                    response = comPort.Send(request, 20);

                    // A null reply is stored as well, and ToHex below prints an empty string for
                    // it.
                    responses.Add(response);

                    Debug.WriteLine($"[Thread {threadID:D2}] -------------------------------- Thread {threadID:D2} - Loop #{iteration} End");
                }

                Debug.Write($"[Thread {threadID:D2}] {iterations} response{((1 != responses.Count) ? "s" : "")} ");
                Debug.WriteLine("for request [" + ToHex(request, 0, (null != request) ? request.Length : 0) + "]:");

                for (int iteration = 1; iteration <= iterations; iteration++)
                {
                    // request is reused to hold each stored reply for printing.
                    request = responses[iteration - 1];

                    Debug.WriteLine($"[Thread {threadID:D2}]   # {iteration} : Data = [{ToHex(request, 0, (null != request) ? request.Length : 0)}]");
                }
            }

            if (!String.IsNullOrEmpty(threadName))
            {
                LogInformation(" --- Thread '" + threadName + "' terminated ---\n", null, method, Thread.CurrentThread);
            }
        }

        // --------------------------------------------------------------------
        [Conditional("DEBUG")]
        [Obsolete]
        internal static void DebugSerialInterface(byte nr, uint speed, byte primaryAddress)
        {
            // Sets up the static Port, sends one short request, waits for Receive to signal and
            // then closes the port. Port.Open is not inside a try, so a port that cannot be opened
            // throws to the caller.
            MethodBase method = new StackTrace().GetFrame(0).GetMethod();
            var thread = Thread.CurrentThread;
            var threadID = thread.ManagedThreadId;
            string prefix = $"[Thread {threadID:D2}] - ({method.Name}) ";

            // M-Bus uses 8 data bits, even parity and one stop bit.
            Port = new SerialPort(String.Format("COM{0}", nr), (int)speed);
            // Assigned before the port is opened, so the first data event already has a length
            // function.
            GetTelegramLength = AnalyseTelegramFraction;

            Port.DataBits = 8;
            Port.StopBits = StopBits.One;
            Port.Parity = Parity.Even;
            Port.Handshake = Handshake.None;
            // RTS and DTR are asserted while the port is open.
            Port.RtsEnable = true;
            Port.DtrEnable = true;

            // This value is overwritten by ReadTimeout two lines below.
            Port.ReadTimeout = 3000;
            // One byte raises DataReceived, so Receive runs as soon as anything arrives.
            Port.ReceivedBytesThreshold = 1;

            Port.ReadTimeout = ReadTimeout;
            Port.WriteTimeout = WriteTimeout;

            // Starts unsignalled. Each Set from Receive releases exactly one WaitOne, and the
            // handle then resets itself.
            EventWaitHandle signalResponse = new EventWaitHandle(false, EventResetMode.AutoReset);

            // The handle must be stored before DataReceived is hooked and the port opened.
            // Otherwise an early data event would find no handle to set.
            TestLibrary.SignalResponse = signalResponse;

            Port.DataReceived += On_DataReceived;

            // Open throws if the port cannot be opened, and nothing here catches it.
            Port.Open();

            if (Port.IsOpen)
            {
                byte[] request = new byte[] { 0x10, 0x7b, primaryAddress, 0x00, 0x16 };
                int index = 0;

                // Checksum C + A, for example 0x7B + 0x64 = 0xDF for address 100.
                request[3] = (byte)(request[1] + request[2]);

                // Loop while data to write are available.
                while (index < request.Length)
                {
                    // The request is written in chunks no larger than the write buffer.
                    var count = Math.Min(Port.WriteBufferSize, request.Length - index);

                    LogInformation($"{prefix}Write {count} byte{((1 != count) ? "s" : "")} to {Port.PortName} : [{ToHex(request, index, count)}]",
                                    "",
                                    method,
                                    thread);

                    // Example: the five-byte request fits a default-sized write buffer, so a
                    // single Write call sends it.
                    Port.Write(request, index, count);

                    index += count;
                }

                if (0 < WaitAfterExecution)
                {
                    LogInformation($"{prefix}Wait for {WaitAfterExecution} ms after writing to device.",
                                    "",
                                    method,
                                    thread);

                    Thread.Sleep(WaitAfterExecution);
                }

                // Wait until receive thread returns (indicated by the wait handle).
                if (null != signalResponse)
                {
                    int waitTime = 0;
                    // Snapshot of the shared buffer size, so that growth between slices counts as
                    // activity.
                    int sizeOfBuffer = ReceiveBuffer?.Count ?? 0;
                    bool handleSignalled = false;

                    // The wait ends as soon as Receive signals. When it does not, empty slices of
                    // MaxInactivityTime add up until MaxWaitForAnswer is reached, which is four
                    // slices with 250 and 1000.
                    do
                    {
                        // Waits one slice of MaxInactivityTime. A Set from Receive that happened
                        // earlier makes this return true at once.
                        handleSignalled = signalResponse.WaitOne(MaxInactivityTime);

                        if (handleSignalled == true)
                        {
                            break;  // No timeout, since receive thread finished.
                        }

                        // New bytes reset waitTime, so a reply that keeps arriving is waited for
                        // beyond MaxWaitForAnswer.
                        if (sizeOfBuffer < (ReceiveBuffer?.Count ?? 0))
                        {
                            sizeOfBuffer = ReceiveBuffer?.Count ?? 0;
                            waitTime = 0;

                            LogInformation(prefix + "Still busy while reading data from port.",
                                           null,
                                           method,
                                           thread);
                        }
                        else
                        {
                            // Each empty slice adds MaxInactivityTime. With 250 and 1000 the loop
                            // ends when waitTime reaches 1000.
                            waitTime += MaxInactivityTime;

                            LogInformation(prefix + "No data received since last check.",
                                           null,
                                           method,
                                           thread);
                        }
                    } while (waitTime < MaxWaitForAnswer);

                    // handleSignalled is false only after the loop ran out, so this error reports
                    // the summed waitTime.
                    if (!handleSignalled)
                    {
                        LogError($"{prefix}Waited {waitTime} ms for response, but receiving thread did not signal"
                               + $" reading from port {nr} finished.", method, thread);
                    }

                    // The whole shared buffer is shown, including bytes from earlier reads.
                    request = ReceiveBuffer?.ToArray();

                    LogInformation(prefix + "Data = [" + ToHex(request, 0, (null != request) ? request.Length : 0) + "]",
                                    null,
                                    method,
                                    thread);
                }

                // Closing takes the writer lock, so it waits for a Receive that is still running.
                ClosePort();
            }
        }

        // --------------------------------------------------------------------
        private static void On_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the thread SerialPort uses for its events. Exceptions are caught here and
            // stored in the static error fields, so none leaves the event handler.
            MethodBase method = null;
            Thread thread = null;
            int threadID;
            string prefix = "";
            string context = "";

            try
            {
                method = new StackTrace().GetFrame(0).GetMethod();
                thread = Thread.CurrentThread;
                threadID = thread.ManagedThreadId;

                prefix = $"[Thread {threadID:D2}] - ({method.Name}) ";

                LogInformation(
                        "<data event>\n"
                      + prefix + "Thread entered: data event on port " + TestLibrary.Port.PortName + ".",
                                  null, method, thread);

                // Receive reads under the reader lock and sets SignalResponse before it returns.
                // Its bool result is not used here.
                TestLibrary.Receive();

                LogInformation(
                                prefix + "Receiving thread leaves now.",
                                null,
                                method,
                                thread);
            }
            catch (Exception exception)
            {
                LastExceptionStatic = exception;

                LastErrorMessageStatic = $"Exception '{exception.GetType()}' caught while"
                                       + $" reading from port {Port?.PortName}";

                LogException(exception, method, thread, context);

                LastErrorMessageStatic += ", message = '" + exception.Message + "'.";
            }
        }

        // --------------------------------------------------------------------
        protected static bool Receive(bool mutexAlreadyAcquired = false)
        {
            // Set to true as soon as any byte is read, even when the telegram stays incomplete.
            // The final check below affects only the log and the error message.
            bool success = false;

            bool didLockThePort = false;

            MethodBase method = null;
            Thread thread = null;
            int threadID;
            string prefix = "";
            string context = "";

            try
            {
                // Errors of earlier calls are cleared first. After the call the fields describe
                // this read only, unless another thread writes them in the meantime.
                LastExceptionStatic = null;
                LastErrorMessageStatic = "";

                method = new StackTrace().GetFrame(0).GetMethod();
                thread = Thread.CurrentThread;
                threadID = thread.ManagedThreadId;

                prefix = $"[Thread {threadID:D2}] - ({method.Name}) ";
                context = "Read data from COM port";

                // The reader lock is tried for 1 ms. A timeout throws ApplicationException, which
                // is swallowed, and IsReaderLockHeld below decides whether to read.
                try
                {
                    // See https://learn.microsoft.com/en-us/dotnet/api/system.threading.readerwriterlock?view=netframework-4.8
                    // and   https://learn.microsoft.com/en-us/dotnet/api/system.threading.readerwriterlock.acquirereaderlock?view=netframework-4.8
                    // as well as  https://stackoverflow.com/questions/1495899/what-does-acquirereaderlock-exactly-do/10168783#10168783
                    TestLibrary.PortCloseMutex.AcquireReaderLock(1);
                }
                catch (ApplicationException exception)
                {
                    /* Other thread has write lock on the port, so closing the port currently.
                     * Therefore don't even try to acquire read lock. Instead wait a moment in hope
                     * the port will be available soon. */
                }

                bool holdLock = TestLibrary.PortCloseMutex.IsReaderLockHeld;

                if (holdLock)
                {
                    LogInformation(
                                prefix + $"Hold lock to prevent other threads from closing port {Port?.PortName}.",
                                null,
                                method,
                                thread);

                    // Reading starts only when bytes are pending. An event that finds nothing logs
                    // this and returns false.
                    if ((null != Port) && (0 < Port.BytesToRead))
                    {
                        // Read until all bytes are received.
                        // Classic loop which should be checked once again.
                        // Since on some OS reading from port takes too long,
                        // unless any BytesToRead is > 0.
                        byte[] buffer = new byte[Math.Min(256, Port.ReadBufferSize)];
                        // Marks where this telegram starts in the shared buffer. Lengths below are
                        // counted from here.
                        int oldLength = ReceiveBuffer?.Count ?? 0;
                        // Sum of retry sleeps. Every read that returns bytes sets it back to 0.
                        int waitTime = 0;
                        int bytesRead = 0;
                        int sleepTimeout = TestLibrary.SleepBeforeRetry(Port.BaudRate);
                        // Stays -1 until GetTelegramLength returns a length. While it is -1, each
                        // read may fill the whole buffer.
                        int expectedTelegramSize = -1;
                        // Number of bytes pending when the loop starts. It is read again after
                        // each pass.
                        int nrElementsToRead = Port.BytesToRead;

                        do
                        {
                            // Once the length is known, no more than the rest of the telegram is
                            // read, so the next telegram's bytes stay in the port.
                            int maxSize = (0 < expectedTelegramSize) ? (expectedTelegramSize - bytesRead) : buffer.Length;

                            // Example: when 51 bytes are expected and 30 are already in, maxSize
                            // is 21. With 40 pending and a 256-byte buffer, 21 bytes are read and
                            // the rest stays in the port.
                            bytesRead = Port.Read(buffer, 0, Math.Min(nrElementsToRead, Math.Min(buffer.Length, maxSize)));

                            if (0 < bytesRead)
                            {
                                if (null == ReceiveBuffer)
                                {
                                    // Created on first use and kept across calls, so it also holds
                                    // bytes of earlier telegrams. oldLength separates this call's
                                    // bytes from those.
                                    ReceiveBuffer = new Queue<byte>();
                                }

                                for (int index = 0; index < bytesRead; index++)
                                {
                                    ReceiveBuffer.Enqueue(buffer[index]);
                                }

                                success = true;

                                // Any received byte restarts the inactivity timer.
                                waitTime = 0;

                                LogInformation(
                                    $"{prefix}Read {bytesRead}/{nrElementsToRead} byte{((1 != bytesRead) ? "s" : "")} from {Port.PortName} : [{ToHex(buffer, 0, bytesRead)}]",
                                    null,
                                    method,
                                    thread);

                                // The length is asked for only once, at this telegram's offset. A
                                // return of -1 leaves it unknown and reading relies on the
                                // timeout.
                                if ((expectedTelegramSize < 0) && (null != GetTelegramLength))
                                {
                                    // The whole queue is copied and scanned from oldLength, so the
                                    // length is measured for this call's telegram. Example: a long
                                    // frame with L 0x2D yields 51 once five of its bytes are in.
                                    expectedTelegramSize = GetTelegramLength(ReceiveBuffer.ToArray(), oldLength);

                                    LogInformation($"{prefix}Telegram length is {expectedTelegramSize} byte{((1 != expectedTelegramSize) ? "s" : "")}.",
                                                                null,
                                                                method,
                                                                thread);
                                }
                            }
                            else
                            {
                                LogInformation($"{prefix}Currently no data to read -> sleep {sleepTimeout} ms ({waitTime}/{ReceiveTimeout} ms), then retry.",
                                               null,
                                               method,
                                               thread);

                                // Example: at 9600 baud each empty read adds 28 ms. With
                                // ReceiveTimeout 400 and no known length, the loop ends after 15
                                // empty reads in a row.
                                waitTime += sleepTimeout;

                                Thread.Sleep(sleepTimeout);
                            }

                            // From here on bytesRead holds the total for this telegram, not the
                            // count of the last read. The loop condition compares that total with
                            // the expected size.
                            bytesRead = (ReceiveBuffer?.Count ?? 0) - oldLength;
                            // Read again for the loop test. Any pending byte keeps the loop going
                            // while the telegram is short or its length is unknown.
                            nrElementsToRead = Port.BytesToRead;
                        } while
                        (
                            (!TestLibrary.ShutdownActive)
                            &&
                            (
                                ((0 < nrElementsToRead) && ((bytesRead < expectedTelegramSize) || (expectedTelegramSize < 0)))
                                ||
                                (
                                    ((bytesRead < expectedTelegramSize) || (expectedTelegramSize < 0))
                                    && (waitTime < ReceiveTimeout)
                                )
                            )
                        );

                        // Assumed true, so a read without a known length ends with a success
                        // message.
                        bool finalSuccess = true;
                        string logMessage = prefix;

                        // Without a known length, whatever arrived counts as success.
                        if (0 < expectedTelegramSize)
                        {
                            // Example: 40 of 51 bytes at timeout gives false and an error text
                            // with Received 40/51 bytes.
                            finalSuccess = (expectedTelegramSize <= bytesRead);

                            if (finalSuccess)
                            {
                                logMessage += "Finished reading.";
                                logMessage += $" Received {bytesRead} byte{((1 != bytesRead) ? "s" : "")}.";
                            }
                            else
                            {
                                logMessage += $"Telegram is incomplete, although waited for {waitTime}ms.";
                                logMessage += $" Received {bytesRead}/{expectedTelegramSize} byte{((1 != expectedTelegramSize) ? "s" : "")}.";
                            }
                        }
                        else
                        {
                            logMessage += "Finished reading.";
                            logMessage += $" Received {bytesRead} byte{((1 != bytesRead) ? "s" : "")}.";
                        }

                        if (finalSuccess)
                        {
                            LogInformation(logMessage, "", method, thread);
                        }
                        else
                        {
                            // Only this incomplete case sets the error message. A successful read
                            // keeps the empty text set at the start.
                            LastErrorMessageStatic = logMessage;

                            LogError(LastErrorMessageStatic, method, thread);
                        }
                    }
                    else
                    {
                        if (null == Port)
                        {
                            LastErrorMessageStatic = prefix + $"Received data on {Port?.PortName},"
                                                   + $" but SerialPort object is NULL now, so we can't read it.";

                            LogError(LastErrorMessageStatic, method, thread);
                        }
                        else
                        {
                            LogInformation(prefix + $"No data to read on {Port?.PortName}",
                                           null,
                                           method,
                                           thread);
                        }
                    }
                }
                else
                {
                    // Reached when the writer lock is held elsewhere, such as by ClosePort.
                    // Nothing is read in this call and success stays false.
                    LogInformation(
                                prefix + $"Leaving receiving callback, because another thread wants to close port {Port?.PortName}.",
                                null,
                                method,
                                thread);
                }
            }
            catch (Exception exception)
            {
                LastExceptionStatic = exception;

                LastErrorMessageStatic = $"Exception '{exception.GetType()}' caught while"
                                       + $" reading from port {Port?.PortName}";

                LogException(exception, method, thread, context);

                LastErrorMessageStatic += ", message = '" + exception.Message + "'.";
            }
            finally
            {
                // The reader lock is released only if it was taken, since ReleaseLock without a
                // held lock throws.
                if (true == TestLibrary.PortCloseMutex.IsReaderLockHeld)
                {
                    TestLibrary.PortCloseMutex.ReleaseLock();

                    LogInformation(
                                prefix + "Released lock and allow other threads to close port " + Port?.PortName + ".",
                                null,
                                method,
                                thread);
                }

                SignalResponse?.Set();
            }

            return success;
        }

        // --------------------------------------------------------------------
        protected static bool ClosePort()
        {
            // True only when Close ran and succeeded. It stays false when Port is null or already
            // closed, or when an exception is caught.
            bool success = false;

            // Captured before Close sets Port to null, so the context still names the port.
            string context = $"Close COM port {Port?.PortName}";

            Thread thread = Thread.CurrentThread;
            int threadID = thread.ManagedThreadId;
            MethodBase method = MethodInfo.GetCurrentMethod();
            string prefix = $"[Thread {threadID:D2}] - ({method.Name}) ";

            try
            {
                LastErrorMessageStatic = "";
                LastExceptionStatic = null;

                if (null != Port)
                {
                    // Length of each writer-lock attempt in milliseconds. It is also the amount
                    // sumSleep adds per attempt.
                    int maxSleep = 10;
                    int sumSleep = 0;

                    LogInformation($"{prefix}Loop until no other thread tries to acquire mutex for port {Port?.PortName}.",
                                   null,
                                   method,
                                   thread);

                    // Loop will be ended either because we got the lock or shutdown is comming and timeout has expired.
                    while (!TestLibrary.PortCloseMutex.IsWriterLockHeld)
                    {
                        try
                        {
                            // See https://learn.microsoft.com/en-us/dotnet/api/system.threading.readerwriterlock?view=netframework-4.8
                            // and   https://learn.microsoft.com/en-us/dotnet/api/system.threading.readerwriterlock.acquirereaderlock?view=netframework-4.8
                            // as well as  https://stackoverflow.com/questions/1495899/what-does-acquirereaderlock-exactly-do/10168783#10168783
                            TestLibrary.PortCloseMutex.AcquireWriterLock(maxSleep);
                        }
                        catch (Exception exception)
                        {
                            // A timed-out attempt throws. The exception is kept and the loop tries
                            // again.
                            LastExceptionStatic = exception;
                        }

                        sumSleep += maxSleep;

                        // The timeout only applies during shutdown. In normal operation closing
                        // always waits for the reading thread.
                        if ((true == ShutdownActive) && (false == TestLibrary.PortCloseMutex.IsWriterLockHeld))
                        {
                            // Outside shutdown this check is skipped, so the loop waits as long as
                            // a reader holds the lock.
                            if (sumSleep > ShutdownTimeout)
                            {
                                LogInformation($"{prefix}Waited {sumSleep} ms in vain for access on port {Port?.PortName}.",
                                                   null,
                                                   method,
                                                   thread);

                                break;
                            }
                        }
                    }

                    // Reached after the lock is taken or after the shutdown break. After the
                    // break, the port is closed without holding the writer lock.
                    if (Port?.IsOpen ?? false)
                    {
                        success = TestLibrary.Close(prefix);
                    }
                }
                else
                {
                    LastErrorMessageStatic = "Port is NULL and can't be closed.";

                    LogError(LastErrorMessageStatic, method, thread);
                }
            }
            catch (UnauthorizedAccessException exception)
            {
                LastExceptionStatic = exception;

                LastErrorMessageStatic = "Can not access port " + Port?.PortName + ". Probably it's open in another program.";
                LogInformation(LastErrorMessageStatic, null, method, thread);
            }
            catch (Exception exception)
            {
                LastExceptionStatic = exception;

                LogException(exception, method, thread, context);
            }
            finally
            {
                // Released only after Close, so a reader that gets the lock afterwards finds the
                // port closed and Port null.
                if (true == TestLibrary.PortCloseMutex.IsWriterLockHeld)
                {
                    TestLibrary.PortCloseMutex.ReleaseLock();

                    LogInformation(
                                prefix + "Released lock and allow other threads to access port " + Port?.PortName + ".",
                                null,
                                method,
                                thread);
                }
            }

            return success;
        }

        // --------------------------------------------------------------------
        protected static bool Close(string prefix, string context = "")
        {
            bool success = false;

            try
            {
                if (Port != null)
                {
                    // The handler is removed first, so no new data event runs Receive while the
                    // buffers are discarded and the port is closed.
                    Port.DataReceived -= On_DataReceived;

                    LogInformation(prefix + ">>> Unregistered COM data receiving callback <<<",
                                   context,
                                   MethodInfo.GetCurrentMethod(),
                                   Thread.CurrentThread);

                    // Unread input and unsent output are dropped before closing.
                    Port.DiscardInBuffer();
                    Port.DiscardOutBuffer();
                    Port.Close();

                    // Later Receive and ClosePort calls take their null paths until
                    // DebugSerialInterface creates a new port.
                    Port = null;
                }

                // Also returns true when Port was already null.
                success = true;
            }
            catch (Exception exception)
            {
                // When an exception is caught, success stays false and Port may still hold its
                // reference.
                LastExceptionStatic = exception;
            }

            return success;
        }
    }
}
