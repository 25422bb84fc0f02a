/*
 * Decodes the data records of an M-Bus payload into a node tree and a flat list of DataRecord
 * values. MbusApplicationLayerDissector.FullFrameDissect walks a NodeTelegram: it skips filler
 * bytes, stops at manufacturer data and calls DissectRecord for each record. DissectRecord reads
 * the DIB, then the VIB, which it hands to DecodeVif, then the data, which it hands to
 * DecodeValue; DecodeValue in turn uses Bcd, Integer, DateText or Hex. Every node reaches its
 * root's telegram array through Parent, and offsets are relative to the parent. Each decoded
 * record appears both as a NodeDataRecord child and in MbusData.DataRecords, in the same order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

// M-Bus application layer parser (EN 13757-3): decodes the data records of an RSP_UD payload
// into a tree of nodes, as read by BusLibrary.TestLibrary and VelnefenLibrary.VelnefenST.
namespace Dradatia.MBusParser.Engine
{
    /// <summary>
    /// Options of the dissector.
    /// </summary>
    public class ParserParameters
    {
        /// <summary>
        /// Keeps the leading zeroes of BCD values in DataValue.Value (e.g. "00012345").
        /// </summary>
        public bool PreserveLeadingZeroesForBcdCodedValues { get; set; }
    }

    /// <summary>
    /// A note the dissector leaves on a node that could not be read as expected.
    /// </summary>
    public class NodeRemark
    {
        /// <summary>
        /// The dissector in this file sets only Warning, and only for a truncated record.
        /// </summary>
        public enum NodeRemarkLevel
        {
            None,
            Info,
            Warning
        }

        public NodeRemarkLevel Level { get; set; }
        public string Text { get; set; }

        public NodeRemark(NodeRemarkLevel level, string text)
        {
            Level = level;
            Text = text;
        }
    }

    /// <summary>
    /// A part of the telegram: StartPos is relative to the parent, AbsStartPos to the telegram.
    /// </summary>
    public class Node
    {
        /// <summary>
        /// AbsStartPos and the shared telegram array are both reached through this link.
        /// </summary>
        public Node Parent { get; protected set; }
        public List<Node> Children { get; } = new List<Node>();
        public int StartPos { get; set; }
        public int Length { get; set; }
        public NodeRemark Remark { get; set; }
        /// <summary>
        /// Holds the same array reference as the parent, so all nodes of one tree read one
        /// telegram; only NodeTelegram assigns its own.
        /// </summary>
        protected byte[] Telegram { get; set; }

        public int AbsStartPos
        {
            // Adds StartPos up the parent chain. A record at StartPos 7 under a root at 0 has
            // AbsStartPos 7, and a child of it at StartPos 2 has 9.
            get { return (Parent?.AbsStartPos ?? 0) + StartPos; }
        }

        /// <summary>
        /// The bytes this node covers, as they came in the telegram.
        /// </summary>
        public List<byte> RawDataRelevantOriginal
        {
            get
            {
                var bytes = new List<byte>();
                // Clamped to the telegram's end, so a Length reaching past it returns fewer bytes
                // instead of throwing; a new list is built on every access.
                for (int i = AbsStartPos; i < AbsStartPos + Length && i < Telegram.Length; i++)
                    bytes.Add(Telegram[i]);
                return bytes;
            }
        }

        public Node(Node parent, int startPos, int length)
        {
            Parent = parent;
            // A null parent leaves Telegram null here; NodeTelegram then sets its own array.
            Telegram = parent?.Telegram;
            StartPos = startPos;
            Length = length;
        }
    }

    /// <summary>
    /// The root node: the payload of an RSP_UD, i.e. the data records behind the fixed header.
    /// </summary>
    public class NodeTelegram : Node
    {
        public MbusData MbusData { get; } = new MbusData();

        public NodeTelegram(byte[] telegram) : base(null, 0, telegram?.Length ?? 0)
        {
            // A null telegram becomes an empty array with Length 0, so FullFrameDissect finds no
            // records in it.
            Telegram = telegram ?? new byte[0];
        }
    }

    /// <summary>
    /// One data record (DIB, VIB and data) of the telegram.
    /// </summary>
    public class NodeDataRecord : Node
    {
        public DataRecord DataRecord { get; set; }

        /// <summary>
        /// Length starts at 0 and is set by FullFrameDissect once the record's end is known.
        /// </summary>
        public NodeDataRecord(Node parent, int startPos) : base(parent, startPos, 0)
        {
        }
    }

    /// <summary>
    /// What the dissector read from the telegram.
    /// </summary>
    public class MbusData
    {
        /// <summary>
        /// Manufacturer-specific data and a truncated record are not added here.
        /// </summary>
        public List<DataRecord> DataRecords { get; } = new List<DataRecord>();
    }

    /// <summary>
    /// Data field of the DIF (low nibble): length and coding of the data.
    /// </summary>
    public enum DifDataField
    {
        /// <summary>
        /// The values equal the DIF's low nibble, so DissectRecord casts dif &amp; 0x0F directly.
        /// </summary>
        None = 0x0,
        Integer8Bit = 0x1,
        Integer16Bit = 0x2,
        Integer24Bit = 0x3,
        Integer32Bit = 0x4,
        Real32Bit = 0x5,
        Integer48Bit = 0x6,
        Integer64Bit = 0x7,
        SelectionForReadout = 0x8,
        Bcd2Digit = 0x9,
        Bcd4Digit = 0xA,
        Bcd6Digit = 0xB,
        Bcd8Digit = 0xC,
        VariableLength = 0xD,
        Bcd12Digit = 0xE,
        SpecialFunctions = 0xF
    }

    /// <summary>
    /// Function field of the DIF (bits 4 and 5); Invalid marks a record that could not be read.
    /// </summary>
    public enum DifFunctionField
    {
        /// <summary>
        /// Values 0 to 3 are the two function bits. Invalid cannot come from that cast and only
        /// marks a DataRecord that DissectRecord has not filled.
        /// </summary>
        InstantaneousValue = 0,
        MaximumValue = 1,
        MinimumValue = 2,
        ValueDuringErrorState = 3,
        Invalid = 4
    }

    /// <summary>
    /// Meaning of a VIF (with its extensions): what is measured and in which unit.
    /// </summary>
    public class VifCode
    {
        public string Description { get; set; } = "";
        public string Unit { get; set; } = "";
        /// <summary>Decimal exponent the coded value is to be multiplied with.</summary>
        public int Exponent { get; set; }

        public string FullName
        {
            get
            {
                // Description "Volume", Unit "m³" and Exponent -3 give "Volume [10^-3 m³]"; with
                // exponent 0 and no unit, only the description is returned.
                string unit = (0 == Exponent) ? Unit : "10^" + Exponent + " " + Unit;
                return String.IsNullOrEmpty(unit) ? Description : Description + " [" + unit.Trim() + "]";
            }
        }
    }

    /// <summary>
    /// Value of a record: Value/Unit as coded, BaseValue/BaseUnit scaled by the VIF exponent.
    /// </summary>
    public class DataValue
    {
        /// <summary>
        /// Value holds the decoded text (number, BCD digits, ASCII, date or hex); Unit adds the
        /// exponent prefix to the VIF unit.
        /// </summary>
        public string Value { get; set; } = "";
        public string Unit { get; set; } = "";
        public string BaseValue { get; set; } = "";
        public string BaseUnit { get; set; } = "";
        public VifCode VifCode { get; set; } = new VifCode();
    }

    public class DataRecord
    {
        /// <summary>
        /// Holds the hex of the whole DIB and VIB, extensions included, for example "C4 01".
        /// </summary>
        public string DIF { get; set; } = "";
        public string VIF { get; set; } = "";
        public DifDataField DataField { get; set; }
        public DifFunctionField FunctionField { get; set; } = DifFunctionField.Invalid;
        /// <summary>
        /// StorageNr, Tariff and Subunit collect the DIF storage bit and the bit fields of every
        /// DIFE, lowest bits first.
        /// </summary>
        public long StorageNr { get; set; }
        public int Tariff { get; set; }
        public int Subunit { get; set; }
        public DataValue Data { get; set; } = new DataValue();
    }

    /// <summary>
    /// Splits the payload of an RSP_UD into data records and decodes each.
    /// </summary>
    public class MbusApplicationLayerDissector
    {
        /// <summary>
        /// Indexed by the low two bits of the VIF: 0 seconds, 1 minutes, 2 hours, 3 days.
        /// </summary>
        private static readonly string[] TimeUnits = { "s", "min", "h", "d" };
        /// <summary>
        /// Data bytes per DIF data field. The -1 for variable length is replaced by the LVAR
        /// reading, and 0 means no data.
        /// </summary>
        private static readonly int[] DataLength = { 0, 1, 2, 3, 4, 4, 6, 8, 0, 1, 2, 3, 4, -1, 6, 0 };

        public ParserParameters Parameters { get; }

        public MbusApplicationLayerDissector(ParserParameters parameters)
        {
            // A null argument falls back to defaults, so Parameters is never null and Bcd reads it
            // unchecked.
            Parameters = parameters ?? new ParserParameters();
        }

        /// <summary>
        /// Decodes the bytes of the node from StartPos for Length bytes into NodeDataRecord
        /// children and MbusData.DataRecords. A record running past the end stops the dissection
        /// with a warning remark on the telegram node.
        /// </summary>
        public void FullFrameDissect(NodeTelegram telegram)
        {
            // A copy of the node's own bytes, so pos counts from the node's start and the child
            // nodes' StartPos values are relative to it.
            byte[] data = telegram.RawDataRelevantOriginal.ToArray();
            int pos = 0;

            while (pos < data.Length)
            {
                byte dif = data[pos];

                // Filler bytes are skipped one at a time without creating a node.
                if (0x2F == dif)
                {
                    // Idle filler.
                    pos++;
                    continue;
                }
                // A plain Node covers the rest of the payload and is not added to DataRecords.
                if (0x0F == dif || 0x1F == dif)
                {
                    // Manufacturer specific data up to the end.
                    telegram.Children.Add(new Node(telegram, pos, data.Length - pos));
                    break;
                }

                // The node and record are attached only after a complete read, so a truncated
                // record leaves no partial entry.
                var node = new NodeDataRecord(telegram, pos);
                var record = new DataRecord();
                int end = DissectRecord(data, pos, record);

                if (end < 0)
                {
                    // Records read before the truncated one stay. A root built by NodeTelegram has
                    // StartPos 0, so the reported position is the byte offset in the payload.
                    telegram.Remark = new NodeRemark(NodeRemark.NodeRemarkLevel.Warning,
                        $"Data record at position {telegram.StartPos + pos} is truncated.");
                    break;
                }
                node.Length = end - pos;
                node.DataRecord = record;
                telegram.Children.Add(node);
                telegram.MbusData.DataRecords.Add(record);
                pos = end;
            }
        }

        /// <summary>
        /// Reads one record starting at pos; returns the position behind it, or -1 if the data
        /// ends inside the record.
        /// </summary>
        private int DissectRecord(byte[] data, int pos, DataRecord record)
        {
            // DIB: DIF and up to ten DIFE.
            int start = pos;
            byte dif = data[pos++];
            // The DIF gives the data field in bits 0–3, the function in bits 4–5 and the lowest
            // storage bit in bit 6; bit 7 announces a DIFE.
            record.DataField = (DifDataField)(dif & 0x0F);
            record.FunctionField = (DifFunctionField)((dif >> 4) & 0x03);
            record.StorageNr = (dif >> 6) & 0x01;
            // Storage continues at bit 1 after the DIF's bit, and each DIFE adds four storage
            // bits, two tariff bits and one subunit bit. Example: DIF C4 and DIFE 01 give data
            // field 4, storage 1 | 1<<1 = 3, tariff 0 and subunit 0.
            int shiftStorage = 1, shiftTariff = 0, shiftUnit = 0;
            byte ext = dif;

            while (0 != (ext & 0x80))
            {
                // Data that ends while an extension bit asks for another byte is a truncated
                // record.
                if (data.Length <= pos) return -1;
                ext = data[pos++];
                record.StorageNr |= (long)(ext & 0x0F) << shiftStorage;
                record.Tariff |= ((ext >> 4) & 0x03) << shiftTariff;
                record.Subunit |= ((ext >> 6) & 0x01) << shiftUnit;
                shiftStorage += 4;
                shiftTariff += 2;
                shiftUnit += 1;
            }
            record.DIF = Hex(data, start, pos - start);

            // Selection for readout and DIF 7F carry neither VIB nor data, so the record ends
            // after its DIB.
            if (DifDataField.SelectionForReadout == record.DataField || 0x7F == dif)
                return pos;

            // VIB: VIF and its extensions.
            if (data.Length <= pos) return -1;
            start = pos;
            byte vif = data[pos++];
            // Only the first VIFE reaches DecodeVif; later VIFEs are skipped but still counted
            // into the VIF hex.
            byte first = 0;
            string text = null;

            if (0 != (vif & 0x80))
            {
                if (data.Length <= pos) return -1;
                first = data[pos++];
                ext = first;
                while (0 != (ext & 0x80))
                {
                    if (data.Length <= pos) return -1;
                    ext = data[pos++];
                }
            }
            // Matches both 7C and FC because the extension bit is masked. Example: length byte 03
            // followed by 63 62 61 gives "abc".
            if (0x7C == (vif & 0x7F))
            {
                // Plain text VIF: length and characters follow (last character first).
                if (data.Length <= pos || data.Length < pos + 1 + data[pos]) return -1;
                char[] chars = Encoding.ASCII.GetChars(data, pos + 1, data[pos]);
                System.Array.Reverse(chars);
                text = new string(chars);
                pos += 1 + data[pos];
            }
            // Covers the VIF, its extensions and, for plain text, the length byte and the
            // characters.
            record.VIF = Hex(data, start, pos - start);
            record.Data.VifCode = DecodeVif(vif, first, text);

            // Data.
            int length = DataLength[(int)record.DataField];
            int lvar = -1;
            if (DifDataField.VariableLength == record.DataField)
            {
                if (data.Length <= pos) return -1;
                lvar = data[pos++];
                // LVAR below C0 means that many ASCII bytes; C0–DF means lvar & 0x0F BCD bytes;
                // E0–EF means lvar − E0 binary bytes; F0–F4 means 4·(lvar − EC), so F0 gives 16;
                // F5–F6 means 16·(lvar − F2), so F6 gives 64; anything higher means no data.
                length = (lvar < 0xC0) ? lvar : (lvar < 0xE0) ? (lvar & 0x0F) : (lvar < 0xF0) ? (lvar - 0xE0) : (lvar < 0xF5) ? 4 * (lvar - 0xEC) : (lvar < 0xF7) ? 0x10 * (lvar - 0xF2) : 0;
            }
            if (data.Length < pos + length) return -1;
            // Dates are read only for VIF 6C or 6D (extension bit masked) without plain text;
            // DecodeValue uses this flag only for the integer data fields.
            DecodeValue(data, pos, length, lvar, null == text && (0x6C == (vif & 0x7F) || 0x6D == (vif & 0x7F)), record);
            return pos + length;
        }

        private static VifCode DecodeVif(byte vif, byte first, string text)
        {
            // code drops the extension bit. n, the low three bits, selects the exponent, or,
            // masked to two bits, the time unit or an exponent from -3 to 0.
            int code = vif & 0x7F;
            int n = code & 0x07;
            var vifCode = new VifCode();

            // Tests run in order: plain text first, then FD and FB on the full byte, then
            // ascending ranges, so each range test needs only its upper bound. Example: VIF 13
            // falls in 10–17 and becomes Volume in m³ with exponent 3 − 6 = −3.
            if (null != text)
            {
                vifCode.Description = "Plain text";
                vifCode.Unit = text;
            }
            else if (0xFD == vif)
                DecodeVifFD(first, vifCode);
            else if (0xFB == vif)
                vifCode.Description = "Extension FB " + first.ToString("X2");
            else if (code <= 0x07) Set(vifCode, "Energy", "Wh", n - 3);
            else if (code <= 0x0F) Set(vifCode, "Energy", "J", n);
            else if (code <= 0x17) Set(vifCode, "Volume", "m³", n - 6);
            else if (code <= 0x1F) Set(vifCode, "Mass", "kg", n - 3);
            else if (code <= 0x23) Set(vifCode, "On time", TimeUnits[n & 0x03], 0);
            else if (code <= 0x27) Set(vifCode, "Operating time", TimeUnits[n & 0x03], 0);
            else if (code <= 0x2F) Set(vifCode, "Power", "W", n - 3);
            else if (code <= 0x37) Set(vifCode, "Power", "J/h", n);
            else if (code <= 0x3F) Set(vifCode, "Volume flow", "m³/h", n - 6);
            else if (code <= 0x47) Set(vifCode, "Volume flow", "m³/min", n - 7);
            else if (code <= 0x4F) Set(vifCode, "Volume flow", "m³/s", n - 9);
            else if (code <= 0x57) Set(vifCode, "Mass flow", "kg/h", n - 3);
            else if (code <= 0x5B) Set(vifCode, "Flow temperature", "°C", (n & 0x03) - 3);
            else if (code <= 0x5F) Set(vifCode, "Return temperature", "°C", (n & 0x03) - 3);
            else if (code <= 0x63) Set(vifCode, "Temperature difference", "K", (n & 0x03) - 3);
            else if (code <= 0x67) Set(vifCode, "External temperature", "°C", (n & 0x03) - 3);
            else if (code <= 0x6B) Set(vifCode, "Pressure", "bar", (n & 0x03) - 3);
            else if (code == 0x6C) Set(vifCode, "Date", "", 0);
            else if (code == 0x6D) Set(vifCode, "Date and time", "", 0);
            else if (code == 0x6E) Set(vifCode, "Units for H.C.A.", "", 0);
            else if (code <= 0x73 && code >= 0x70) Set(vifCode, "Averaging duration", TimeUnits[n & 0x03], 0);
            else if (code <= 0x77 && code >= 0x74) Set(vifCode, "Actuality duration", TimeUnits[n & 0x03], 0);
            else if (code == 0x78) Set(vifCode, "Fabrication number", "", 0);
            else if (code == 0x79) Set(vifCode, "Enhanced identification", "", 0);
            else if (code == 0x7A) Set(vifCode, "Bus address", "", 0);
            else if (code == 0x7E) Set(vifCode, "Any VIF", "", 0);
            else if (code == 0x7F) Set(vifCode, "Manufacturer specific", "", 0);
            else Set(vifCode, "Reserved VIF " + vif.ToString("X2"), "", 0);
            return vifCode;
        }

        private static void DecodeVifFD(byte first, VifCode vifCode)
        {
            int code = first & 0x7F;
            // names[i] belongs to code 0x08 + i, which covers codes 08 to 1F.
            string[] names = { "Access number", "Medium", "Manufacturer", "Parameter set identification",
                               "Model / version", "Hardware version", "Firmware version", "Software version",
                               "Customer location", "Customer", "Access code user", "Access code operator",
                               "Access code system operator", "Access code developer", "Password", "Error flags",
                               "Error mask", "Reserved", "Digital output", "Digital input", "Baud rate", "Response delay time",
                               "Retry", "Remote control" };

            // Voltage takes the low nibble minus 9 as its exponent, so 49 gives 10^0 V; current
            // takes the low nibble minus 12.
            if (code >= 0x08 && code < 0x08 + names.Length) Set(vifCode, names[code - 0x08], "", 0);
            else if (0x40 == (code & 0x70)) Set(vifCode, "Voltage", "V", (code & 0x0F) - 9);
            else if (0x50 == (code & 0x70)) Set(vifCode, "Current", "A", (code & 0x0F) - 12);
            else if (0x60 == code) Set(vifCode, "Reset counter", "", 0);
            else if (0x61 == code) Set(vifCode, "Cumulation counter", "", 0);
            else Set(vifCode, "Extension FD " + first.ToString("X2"), "", 0);
        }

        private static void Set(VifCode vifCode, string description, string unit, int exponent)
        {
            vifCode.Description = description;
            vifCode.Unit = unit;
            vifCode.Exponent = exponent;
        }

        private void DecodeValue(byte[] data, int pos, int length, int lvar, bool date, DataRecord record)
        {
            DataValue value = record.Data;
            VifCode vifCode = value.VifCode;
            // number holds the numeric reading when there is one; it supplies the fallback text
            // and the scaled BaseValue.
            decimal? number = null;

            switch (record.DataField)
            {
                // These fields carry no value, so only the unit fields get filled.
                case DifDataField.None:
                case DifDataField.SelectionForReadout:
                case DifDataField.SpecialFunctions:
                    break;
                case DifDataField.Real32Bit:
                    float real = BitConverter.ToSingle(data, pos);
                    // The "R" format keeps enough digits to round-trip the float.
                    value.Value = real.ToString("R", CultureInfo.InvariantCulture);
                    // NaN, an infinity or a value beyond decimal's range keeps only its text.
                    if (Math.Abs((double)real) < (double)decimal.MaxValue) number = (decimal)real;
                    break;
                case DifDataField.Bcd2Digit:
                case DifDataField.Bcd4Digit:
                case DifDataField.Bcd6Digit:
                case DifDataField.Bcd8Digit:
                case DifDataField.Bcd12Digit:
                    value.Value = Bcd(data, pos, length, out number);
                    break;
                case DifDataField.VariableLength:
                    // Splits by LVAR into reversed ASCII, BCD with sign, up to eight binary bytes
                    // as a signed integer, and hex for anything else.
                    if (lvar < 0xC0)
                    {
                        // ASCII, last character first.
                        char[] chars = Encoding.ASCII.GetChars(data, pos, length);
                        System.Array.Reverse(chars);
                        value.Value = new string(chars);
                    }
                    else if (lvar < 0xE0)
                    {
                        value.Value = Bcd(data, pos, length, out number);
                        // LVAR D0–DF marks negative BCD, so both the text and the number get the
                        // sign.
                        if (0xD0 <= lvar) { value.Value = "-" + value.Value; number = -number; }
                    }
                    else if (lvar < 0xF0 && length <= 8)
                        number = Integer(data, pos, length);
                    else
                        value.Value = Hex(data, pos, length);
                    break;
                default:
                    // Date records keep number null, so they are shown as text and never scaled.
                    if (date)
                        value.Value = DateText(data, pos, length);
                    else
                        number = Integer(data, pos, length);
                    break;
            }
            // Fills Value only when a case left it empty, so BCD and float text stay as decoded.
            if (number.HasValue && String.IsNullOrEmpty(value.Value))
                value.Value = number.Value.ToString(CultureInfo.InvariantCulture);

            // BaseValue stays the coded text when there is no number or the exponent is 0.
            value.BaseValue = value.Value;
            value.BaseUnit = vifCode.Unit;
            // Exponent 3 with unit Wh gives "10^3 Wh"; with an empty unit, Trim leaves "10^3".
            value.Unit = (0 == vifCode.Exponent) ? vifCode.Unit : ("10^" + vifCode.Exponent + " " + vifCode.Unit).Trim();
            if (number.HasValue && 0 != vifCode.Exponent)
            {
                decimal scaled = number.Value;
                // Repeated decimal steps keep the result exact, so 12 with exponent 2 becomes
                // 1200.
                for (int e = vifCode.Exponent; e > 0; e--) scaled *= 10;
                for (int e = vifCode.Exponent; e < 0; e++) scaled *= 0.1m;   // keeps the resolution: 5000 -> 5.000
                value.BaseValue = scaled.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Little endian BCD; a high nibble F in the last byte makes the value negative.
        /// </summary>
        private string Bcd(byte[] data, int pos, int length, out decimal? number)
        {
            string digits = "";
            bool negative = false;

            // Walks from the last byte, the most significant, to the first, so bytes 45 23 01 00
            // give "00012345".
            for (int i = pos + length - 1; i >= pos; i--)
            {
                int high = data[i] >> 4;
                // An F high nibble in the most significant byte is the sign and counts as digit 0,
                // so 23 F1 gives -123.
                if (i == pos + length - 1 && 0x0F == high) { negative = true; high = 0; }
                // Nibbles are printed as hex, so digits A–E make TryParse fail; number is then
                // null and the raw digits are returned.
                digits += high.ToString("X") + (data[i] & 0x0F).ToString("X");
            }
            decimal parsed;
            number = decimal.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out parsed) ? (negative ? -parsed : parsed) : (decimal?)null;
            if (!Parameters.PreserveLeadingZeroesForBcdCodedValues && number.HasValue)
                digits = parsed.ToString(CultureInfo.InvariantCulture);
            return (negative ? "-" : "") + digits;
        }

        /// <summary>
        /// Little endian two's complement integer of 1 to 8 bytes.
        /// </summary>
        private static decimal Integer(byte[] data, int pos, int length)
        {
            long result = 0;
            // Builds the value from the most significant byte down.
            for (int i = length - 1; i >= 0; i--)
                result = (result << 8) | data[pos + i];
            // Sign-extends lengths below 8: FE FF reads as 65534, minus 65536 gives -2. An 8-byte
            // value is already signed in the long.
            if (length < 8 && 0 != (data[pos + length - 1] & 0x80))
                result -= 1L << (8 * length);
            return result;
        }

        /// <summary>
        /// Date type G (2 bytes), date and time type F (4 bytes) or I (6 bytes).
        /// </summary>
        private static string DateText(byte[] data, int pos, int length)
        {
            int offset = (6 == length) ? pos + 1 : pos;
            int day, month, year;

            if (2 == length)
            {
                day = data[pos] & 0x1F;
                month = data[pos + 1] & 0x0F;
                // The seven-bit year takes bits 0–2 from bits 5–7 of the first byte and bits 3–6
                // from the high nibble of the second; it is added to 2000 and printed with four
                // digits.
                year = ((data[pos] & 0xE0) >> 5) | ((data[pos + 1] & 0xF0) >> 1);
                return $"{2000 + year:D4}-{month:D2}-{day:D2}";
            }
            // Lengths other than 2, 4 or 6 fall back to hex.
            if (4 != length && 6 != length)
                return Hex(data, pos, length);
            day = data[offset + 2] & 0x1F;
            month = data[offset + 3] & 0x0F;
            year = ((data[offset + 2] & 0xE0) >> 5) | ((data[offset + 3] & 0xF0) >> 1);
            // Type F holds the minute in the low six bits of its first byte, the hour in the low
            // five bits of the next, and the date in the two bytes after.
            string text = $"{2000 + year:D4}-{month:D2}-{day:D2} {data[offset + 1] & 0x1F:D2}:{data[offset] & 0x3F:D2}";
            return (6 == length) ? text + $":{data[pos] & 0x3F:D2}" : text;
        }

        private static string Hex(byte[] data, int pos, int length)
        {
            // Bytes 0C 13 print as "0C 13".
            return BitConverter.ToString(data, pos, length).Replace("-", " ");
        }
    }
}
