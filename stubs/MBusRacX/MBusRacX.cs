// Stand-in for the MBusRac ActiveX control (MBUSRACXCTRLLib.MBusRacX), which cannot be had here.
// It holds only the members the project calls and really speaks M-Bus on the serial link "COM<n>"
// (8 data bits, even parity, 1 stop bit): short and long frames with checksums, SND_NKE, SND_UD,
// REQ_UD2, secondary selection (SND_UD to 253 with CI 52), E5 / RSP_UD checks, retries on timeout.
// Every request waits for its answer before it returns, so APPReceiveTest is never 255 (pending)
// afterwards; callers' "while (APPReceiveTest == 255)" loops end at once.
//
// Results:
//   APPReceiveTest / APPTelegramStatus: 0 = single character E5, 1 = short frame, 2 = long frame
//     decoded, 3 = long frame not decodable, 4 = no valid answer (see APPReceiveError).
//   APPReceiveError bits: 0x001 timeout, 0x002 parity, 0x004 checksum, 0x008 start sign,
//     0x010 length, 0x020 stop sign, 0x040 collision, 0x080 frame error, 0x100 other UART error.
//   APPIsComOpen: 0 open, 1 never opened, 2 open failed, 4 invalid baud rate.
//   APPRetrieveRawDataHex: 12-character prefix "TT" (status above, 2 decimal digits) + C field,
//     A field, CI field (2 hex digits each) + frame length in bytes (4 hex digits), then the whole
//     answer frame in hex ("" after no valid answer).
//   APPRetrieveCookedDataDec: the same prefix, a header "ID=.. MAN=.. VER=.. MED=.. ACC=.. STA=..
//     SIG=..", then per data record "|<descriptor>|<value>" and a closing "|". The descriptor is
//     36 decimal digits (record no. 3, DIF 3, VIF 3, first VIFE 3, storage no. 10, tariff 5,
//     sub-unit 5, data length 4), the data type (5 characters, e.g. "BCD8 ", "Int32", "Real "),
//     the function (5 characters: "Inst ", "Max  ", "Min  ", "Err  "), the description and, where
//     the record has one, " [unit]". Values are decimal with '.' ("12.345"), dates
//     "dd.MM.yyyy" or "dd.MM.yyyy HH:mm", text in the order it came on the wire.
//   APPRetrieveCookedDataHex: as Dec, but the 36-digit descriptor fields are written in hex.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace MBUSRACXCTRLLib
{
    /// <summary>
    /// Builds M-Bus short and long frames for each request and sends them through Transact.
    /// Transact polls the serial port in Receive until a frame is complete or the line falls quiet,
    /// then hands the bytes to Evaluate, which checks them and keeps a valid answer in _frame.
    /// Decode turns a long frame's user data into the _records list and the _header text, which
    /// Cooked and Prefix format for the result properties. Transact clears that shared state before
    /// sending, and after any answer that is not status 4 it flips the per-address frame count bit
    /// in _fcb. APPInitCom must open the port first, or requests end with status 4 and error 0x100.
    /// </summary>
    public class MBusRacX
    {
        private SerialPort _port;
        private int _isComOpen = 1;
        private readonly Dictionary<int, bool> _fcb = new Dictionary<int, bool>();
        private byte[] _frame;
        private List<Record> _records = new List<Record>();
        private string _header = "";

        public int COMTimeoutOffset { get; set; } = 500;
        public int COMTimeout { get; set; } = 330;
        public int COMTimeoutByte { get; set; } = 50;
        public int COMDeadtime { get; set; } = 11;
        public int COMRetries { get; set; } = 3;
        public int COMFIFOOn { get; set; } = 1;
        public int OPTFCBSNDUDOption { get; set; }
        public int OPTFCBREQUDOption { get; set; }
        public int OPTFCBFCVoffat255 { get; set; } = 1;
        public int SCRAutoREQUD2on1F { get; set; }

        public int APPIsComOpen { get { return _isComOpen; } }
        public int APPReceiveTest { get; private set; } = 4;
        public int APPTelegramStatus { get { return APPReceiveTest; } }
        public int APPReceiveError { get; private set; }
        public int APPAField { get; private set; }
        public int APPManufacturerID { get; private set; }
        public int APPGenerationNo { get; private set; }
        public int APPMedium { get; private set; }
        public int APPDeviceID { get; private set; }
        public int APPDeviceIDDec { get { int v; return int.TryParse(APPDeviceID.ToString("X"), out v) ? v : -1; } }
        public string APPManufacturerIDAsc { get { return ManufacturerText(APPManufacturerID); } }

        public string APPRetrieveRawDataHex { get { return _frame == null ? "" : Prefix() + ToHex(_frame, 0, _frame.Length); } }
        public string APPRetrieveCookedDataDec { get { return Cooked(false); } }
        public string APPRetrieveCookedDataHex { get { return Cooked(true); } }
        /// <summary>The last answer frame from its C field up to the last data byte.</summary>
        public string ML2Data { get { return _frame == null || _frame.Length < 9 ? "" : ToHex(_frame, 4, _frame.Length - 6); } }

        #region port
        public void APPInitCom(int port, int baudrate)
        {
            COMClose();
            if (Array.IndexOf(new[] { 300, 600, 1200, 2400, 4800, 9600, 19200, 38400 }, baudrate) < 0)
            {
                _isComOpen = 4;
                return;
            }
            try
            {
                _port = new SerialPort("COM" + port, baudrate, Parity.Even, 8, StopBits.One);
                _port.Handshake = Handshake.None;
                _port.Open();
                _isComOpen = 0;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("MBusRacX.APPInitCom: " + ex.Message);
                _port = null;
                _isComOpen = 2;
            }
        }

        public void COMSetRTS()
        {
            if (_port != null && _port.IsOpen) _port.RtsEnable = true;
        }

        public void COMSetDTR()
        {
            if (_port != null && _port.IsOpen) _port.DtrEnable = true;
        }

        public void COMClose()
        {
            if (_port != null)
            {
                try { _port.Close(); } catch (Exception) { }
                _port = null;
            }
            _isComOpen = 1;
        }

        public void APPCloseCom()
        {
            COMClose();
        }
        #endregion

        #region requests
        /// <summary>SND_NKE (short frame C=40); the meter answers E5.</summary>
        public void APPSNDNKE(int address)
        {
            _fcb[address] = true;
            Transact(ShortFrame(0x40, address), address, false);
        }

        /// <summary>REQ_UD2 (short frame C=5B/7B); the meter answers RSP_UD.</summary>
        public void APPREQUD2(int address)
        {
            Transact(ShortFrame(NextC(0x5B, address), address), address, true);
        }

        /// <summary>SND_UD (long frame C=53/73) with the hex user data (CI first); the meter answers E5 or RSP_UD.</summary>
        public void APPSNDUDHex(int address, string hexData)
        {
            Transact(LongFrame(NextC(0x53, address), address, FromHex(hexData)), address, true);
        }

        /// <summary>Control frame: long frame with C, A and CI only.</summary>
        public void ML2SendControlFrame(int cField, int address, int ciField)
        {
            Transact(LongFrame(cField, address, new[] { (byte)ciField }), address, true);
        }

        /// <summary>Frame count bit handling of one address: the next request starts again with FCB set.</summary>
        public void ML2FCBitHandling(int address, int mode)
        {
            _fcb[address] = true;
        }

        /// <summary>Decodes a telegram given in hex (whole long frame, or from the C or CI field on).</summary>
        public void APPInterpretTelegramHex(string telegram)
        {
            byte[] data = FromHex(telegram);
            List<byte> body = new List<byte>();
            if (data.Length >= 4 && data[0] == 0x68 && data[3] == 0x68)
                for (int i = 4; i < data.Length && i < 4 + data[1]; i++) body.Add(data[i]);
            else
            {
                if (data.Length > 0 && IsCI(data[0])) { body.Add(0x08); body.Add(0xFE); }
                body.AddRange(data);
            }
            if (body.Count < 3) { _frame = null; APPReceiveTest = 4; APPReceiveError = 0x10; return; }
            _records = new List<Record>(); _header = "";
            byte[] full = LongFrame(body[0], body[1], body.GetRange(2, body.Count - 2).ToArray());
            Evaluate(full, full.Length);
        }
        #endregion

        #region conversions
        /// <summary>Date (DateTime or "dd.MM.yy HH:mm" = type F, "dd.MM.yy" = type G), whole number or float ("1.5") to M-Bus hex.</summary>
        public string this[object value]
        {
            get
            {
                if (value is DateTime || value is string && IsDate((string)value)) return get_APPDateToHexAsc(value);
                if (value is string) return get_APPFloatToHexAsc(value);
                if (value is float || value is double || value is decimal) return get_APPFloatToHexAsc(value);
                return get_APPLongToHexAsc(value);
            }
        }

        public string get_APPDateToHexAsc(object date)
        {
            DateTime d;
            bool withTime = true;
            if (date is DateTime) d = (DateTime)date;
            else
            {
                string s = Convert.ToString(date, CultureInfo.InvariantCulture).Trim();
                if (DateTime.TryParseExact(s, new[] { "dd.MM.yy HH:mm", "dd.MM.yyyy HH:mm", "dd.MM.yy HH:mm:ss", "dd.MM.yyyy HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) withTime = true;
                else if (DateTime.TryParseExact(s, new[] { "dd.MM.yy", "dd.MM.yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) withTime = false;
                else d = DateTime.Parse(s, CultureInfo.CurrentCulture);
            }
            int y = d.Year % 100;
            int g = (d.Day & 0x1F) | ((y & 0x07) << 5) | ((d.Month & 0x0F) << 8) | ((y & 0x78) << 9);
            if (!withTime) return ToHex(new[] { (byte)g, (byte)(g >> 8) }, 0, 2);
            return ToHex(new[] { (byte)(d.Minute & 0x3F), (byte)(d.Hour & 0x1F), (byte)g, (byte)(g >> 8) }, 0, 4);
        }

        public string get_APPFloatToHexAsc(object value)
        {
            float f;
            if (value is string)
            {
                string s = ((string)value).Trim();
                if (!float.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out f))
                    f = float.Parse(s.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            else f = Convert.ToSingle(value, CultureInfo.InvariantCulture);
            byte[] b = BitConverter.GetBytes(f);
            return ToHex(b, 0, 4);
        }

        public string get_APPLongToHexAsc(object value)
        {
            return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString("X2");
        }

        /// <summary>Byte <paramref name="index"/> (from 1) of the value information block of data record <paramref name="record"/> (from 1); -1 past the end.</summary>
        public int get_APPVIB(int record, int index)
        {
            if (record < 1 || record > _records.Count) return -1;
            byte[] vib = _records[record - 1].Vib;
            return index >= 1 && index <= vib.Length ? vib[index - 1] : -1;
        }
        #endregion

        #region link layer
        private int NextC(int c, int address)
        {
            if (address == 255 && OPTFCBFCVoffat255 != 0) return c & ~0x30;
            bool fcb;
            if (!_fcb.TryGetValue(address, out fcb)) fcb = true;
            return fcb ? c | 0x20 : c;
        }

        private static byte[] ShortFrame(int c, int a)
        {
            return new[] { (byte)0x10, (byte)c, (byte)a, (byte)((c + a) & 0xFF), (byte)0x16 };
        }

        private static byte[] LongFrame(int c, int a, byte[] data)
        {
            byte[] f = new byte[data.Length + 8];
            f[0] = 0x68; f[1] = f[2] = (byte)(data.Length + 2); f[3] = 0x68;
            f[4] = (byte)c; f[5] = (byte)a;
            Array.Copy(data, 0, f, 6, data.Length);
            int cs = 0;
            for (int i = 4; i < f.Length - 2; i++) cs += f[i];
            f[f.Length - 2] = (byte)cs; f[f.Length - 1] = 0x16;
            return f;
        }

        private void Transact(byte[] request, int address, bool longAnswer)
        {
            _frame = null; _records = new List<Record>(); _header = "";
            if (_port == null || !_port.IsOpen)
            {
                APPReceiveTest = 4; APPReceiveError = 0x100;
                return;
            }
            int attempts = address == 255 ? 1 : 1 + Math.Max(0, COMRetries);
            for (int attempt = 0; attempt < attempts; attempt++)
            {
                byte[] answer;
                int count;
                try
                {
                    if (_port.BytesToRead > 0) _port.DiscardInBuffer();
                    _port.Write(request, 0, request.Length);
                    // wait until the frame is on the line (11 bits a character) and the dead time
                    Thread.Sleep(request.Length * 11 * 1000 / _port.BaudRate + COMDeadtime);
                    if (address == 255)
                    {
                        // nobody answers a broadcast
                        APPReceiveTest = 0; APPReceiveError = 0;
                        return;
                    }
                    count = Receive(out answer);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("MBusRacX: " + ex.Message);
                    APPReceiveTest = 4; APPReceiveError = 0x100;
                    return;
                }
                if (count == 0)
                {
                    APPReceiveTest = 4; APPReceiveError = 0x001;
                    continue;
                }
                Evaluate(answer, count);
                if (APPReceiveTest != 4)
                {
                    bool fcb;
                    if (!_fcb.TryGetValue(address, out fcb)) fcb = true;
                    _fcb[address] = !fcb;
                }
                return;
            }
        }

        /// <summary>Reads one answer: waits COMTimeout + COMTimeoutOffset ms for its first byte, then until the frame is complete or the line is quiet for COMTimeoutByte ms. DataReceived is not raised under Mono, so this polls.</summary>
        private int Receive(out byte[] answer)
        {
            List<byte> buf = new List<byte>();
            Stopwatch sw = Stopwatch.StartNew();
            long last = 0;
            int charMs = Math.Max(1, 11 * 1000 / _port.BaudRate);
            while (true)
            {
                int n = _port.BytesToRead;
                if (n > 0)
                {
                    byte[] b = new byte[n];
                    n = _port.Read(b, 0, n);
                    for (int i = 0; i < n; i++) buf.Add(b[i]);
                    last = sw.ElapsedMilliseconds;
                    if (Complete(buf)) break;
                }
                else if (buf.Count == 0)
                {
                    if (sw.ElapsedMilliseconds > COMTimeout + COMTimeoutOffset) break;
                }
                else if (sw.ElapsedMilliseconds - last > COMTimeoutByte + charMs) break;
                Thread.Sleep(2);
            }
            answer = buf.ToArray();
            return answer.Length;
        }

        private static bool Complete(List<byte> b)
        {
            if (b[0] == 0xE5) return b.Count > 1;   // a lone E5 ends when the line stays quiet
            if (b[0] == 0x10) return b.Count >= 5;
            if (b[0] == 0x68) return b.Count >= 4 && b.Count >= b[1] + 6;
            return false;
        }

        private void Evaluate(byte[] a, int count)
        {
            int err = 0, status = 4;
            if (count == 1 && a[0] == 0xE5) status = 0;
            else if (a[0] == 0x10)
            {
                if (count != 5) err |= 0x10;
                else if (((a[1] + a[2]) & 0xFF) != a[3]) err |= 0x04;
                else if (a[4] != 0x16) err |= 0x20;
                else status = 1;
            }
            else if (a[0] == 0x68)
            {
                if (count < 9 || a[1] != a[2] || a[3] != 0x68 || count != a[1] + 6) err |= (count >= 4 && a[3] != 0x68) ? 0x08 : 0x10;
                else
                {
                    int cs = 0;
                    for (int i = 4; i < count - 2; i++) cs += a[i];
                    if ((cs & 0xFF) != a[count - 2]) err |= 0x04;
                    else if (a[count - 1] != 0x16) err |= 0x20;
                    else status = Decode(a) ? 2 : 3;
                }
            }
            else err |= 0x08;
            if (err != 0 && count > 1) err |= 0x40 | 0x80;   // garbled bytes: frame error, as when several meters answer at once
            APPReceiveError = err;
            APPReceiveTest = status;
            if (status != 4)
            {
                _frame = new byte[count];
                Array.Copy(a, _frame, count);
            }
        }
        #endregion

        #region application layer
        private class Record
        {
            public int Dif, Vif, Vife = 0, Storage, Tariff, SubUnit, Function, DataType;
            public byte[] Vib, Data;
            public string Text = "", Unit = "", Value = "", TypeName = "";
        }

        private bool Decode(byte[] f)
        {
            APPAField = f[5];
            int ci = f[6], p = 7, end = f.Length - 2;
            if (ci == 0x72 || ci == 0x76)
            {
                if (end - p < 12) return false;
                APPDeviceID = f[p] | f[p + 1] << 8 | f[p + 2] << 16 | f[p + 3] << 24;
                APPManufacturerID = f[p + 4] | f[p + 5] << 8;
                APPGenerationNo = f[p + 6];
                APPMedium = f[p + 7];
                _header = string.Format("ID={0:X8} MAN={1} VER={2:X2} MED={3:X2} ACC={4:X2} STA={5:X2} SIG={6:X2}{7:X2}",
                    APPDeviceID, APPManufacturerIDAsc, APPGenerationNo, APPMedium, f[p + 8], f[p + 9], f[p + 11], f[p + 10]);
                p += 12;
            }
            else if (ci == 0x7A)
            {
                if (end - p < 4) return false;
                _header = string.Format("ACC={0:X2} STA={1:X2} SIG={2:X2}{3:X2}", f[p], f[p + 1], f[p + 3], f[p + 2]);
                p += 4;
            }
            else if (ci != 0x78) return false;
            try
            {
                while (p < end)
                {
                    Record r = new Record();
                    r.Dif = f[p++];
                    if (r.Dif == 0x2F) continue;   // filler
                    if ((r.Dif & 0x0F) == 0x0F)
                    {
                        // manufacturer specific data (0F) or more records follow (1F): rest of the frame
                        r.Vib = new byte[0];
                        r.Data = new byte[end - p];
                        Array.Copy(f, p, r.Data, 0, end - p);
                        p = end;
                        r.TypeName = "Manuf"; r.Text = r.Dif == 0x1F ? "More records follow" : "Manufacturer specific";
                        r.Value = ToHex(r.Data, 0, r.Data.Length);
                        _records.Add(r);
                        break;
                    }
                    r.Function = (r.Dif >> 4) & 3;
                    r.Storage = (r.Dif >> 6) & 1;
                    int ext = r.Dif, shift = 1, tshift = 0, ushift = 0;
                    while ((ext & 0x80) != 0)
                    {
                        ext = f[p++];
                        r.Storage |= (ext & 0x0F) << shift; shift += 4;
                        r.Tariff |= ((ext >> 4) & 3) << tshift; tshift += 2;
                        r.SubUnit |= ((ext >> 6) & 1) << ushift; ushift++;
                    }
                    int vibStart = p;
                    r.Vif = f[p++];
                    string plain = null;
                    if ((r.Vif & 0x7F) == 0x7C)
                    {
                        // plain text VIF: length and text, last character first
                        int n = f[p++];
                        plain = Encoding.ASCII.GetString(f, p, n);
                        char[] c = plain.ToCharArray(); Array.Reverse(c); plain = new string(c);
                        p += n;
                    }
                    ext = r.Vif;
                    bool firstVife = true;
                    while ((ext & 0x80) != 0)
                    {
                        ext = f[p++];
                        if (firstVife) { r.Vife = ext; firstVife = false; }
                    }
                    r.Vib = new byte[p - vibStart];
                    Array.Copy(f, vibStart, r.Vib, 0, r.Vib.Length);
                    int len = DataLength(r.Dif & 0x0F);
                    if (len < 0) { len = f[p++]; r.DataType = len; }
                    r.Data = new byte[len];
                    Array.Copy(f, p, r.Data, 0, len);
                    p += len;
                    Describe(r, plain);
                    _records.Add(r);
                }
            }
            catch (IndexOutOfRangeException) { return false; }
            catch (ArgumentException) { return false; }
            return true;
        }

        private static int DataLength(int code)
        {
            switch (code)
            {
                case 0: case 8: return 0;
                case 1: case 9: return 1;
                case 2: case 0xA: return 2;
                case 3: case 0xB: return 3;
                case 4: case 5: case 0xC: return 4;
                case 6: case 0xE: return 6;
                case 7: return 8;
                default: return -1;   // 0D: length byte follows
            }
        }

        private static readonly string[] TypeNames = { "None ", "Int8 ", "Int16", "Int24", "Int32", "Real ", "Int48", "Int64", "Sel  ", "BCD2 ", "BCD4 ", "BCD6 ", "BCD8 ", "Var  ", "BCD12", "Spec " };
        private static readonly string[] Functions = { "Inst ", "Max  ", "Min  ", "Err  " };

        private void Describe(Record r, string plain)
        {
            int code = r.Dif & 0x0F;
            r.TypeName = TypeNames[code];
            int vif = r.Vif & 0x7F;
            int e = 0;   // decimal exponent to apply to the raw value
            if (plain != null) { r.Text = "Text"; r.Unit = plain; }
            else if ((r.Vif & 0xFF) == 0xFD) DescribeFD(r, ref e);
            else if ((r.Vif & 0xFF) == 0xFB) { r.Text = "Extension"; }
            else if (vif <= 0x07) { r.Text = "Energy"; r.Unit = "kWh"; e = (vif & 7) - 6; }
            else if (vif <= 0x0F) { r.Text = "Energy"; r.Unit = "kJ"; e = (vif & 7) - 3; }
            else if (vif <= 0x17) { r.Text = "Volume"; r.Unit = "m^3"; e = (vif & 7) - 6; }
            else if (vif <= 0x1F) { r.Text = "Mass"; r.Unit = "kg"; e = (vif & 7) - 3; }
            else if (vif <= 0x27) { r.Text = vif <= 0x23 ? "On time" : "Operating time"; r.Unit = new[] { "s", "min", "h", "d" }[vif & 3]; }
            else if (vif <= 0x2F) { r.Text = "Power"; r.Unit = "kW"; e = (vif & 7) - 6; }
            else if (vif <= 0x37) { r.Text = "Power"; r.Unit = "kJ/h"; e = (vif & 7) - 3; }
            else if (vif <= 0x3F) { r.Text = "Volume flow"; r.Unit = "m^3/h"; e = (vif & 7) - 6; }
            else if (vif <= 0x47) { r.Text = "Volume flow"; r.Unit = "m^3/min"; e = (vif & 7) - 7; }
            else if (vif <= 0x4F) { r.Text = "Volume flow"; r.Unit = "m^3/s"; e = (vif & 7) - 9; }
            else if (vif <= 0x57) { r.Text = "Mass flow"; r.Unit = "kg/h"; e = (vif & 7) - 3; }
            else if (vif <= 0x5B) { r.Text = "Flow temperature"; r.Unit = "°C"; e = (vif & 3) - 3; }
            else if (vif <= 0x5F) { r.Text = "Return temperature"; r.Unit = "°C"; e = (vif & 3) - 3; }
            else if (vif <= 0x63) { r.Text = "Temperature difference"; r.Unit = "K"; e = (vif & 3) - 3; }
            else if (vif <= 0x67) { r.Text = "External temperature"; r.Unit = "°C"; e = (vif & 3) - 3; }
            else if (vif <= 0x6B) { r.Text = "Pressure"; r.Unit = "bar"; e = (vif & 3) - 3; }
            else if (vif == 0x6C) { r.Text = "Date"; }
            else if (vif == 0x6D) { r.Text = "Time point"; }
            else if (vif == 0x6E) { r.Text = "Units for HCA"; }
            else if (vif <= 0x73) { r.Text = "Averaging duration"; r.Unit = new[] { "s", "min", "h", "d" }[vif & 3]; }
            else if (vif <= 0x77) { r.Text = "Actuality duration"; r.Unit = new[] { "s", "min", "h", "d" }[vif & 3]; }
            else if (vif == 0x78) { r.Text = "Fabrication No"; }
            else if (vif == 0x79) { r.Text = "Enhanced identification"; }
            else if (vif == 0x7A) { r.Text = "Bus address"; }
            else if (vif == 0x7F) { r.Text = "Manufacturer specific"; }
            else { r.Text = "Any"; }
            if (r.Vife == 0x7F || r.Vife == 0xFF) r.Text += " manufacturer specific";
            r.Value = Value(r, e);
        }

        private static void DescribeFD(Record r, ref int e)
        {
            int x = r.Vife & 0x7F;
            switch (x)
            {
                case 0x08: r.Text = "Access number"; break;
                case 0x09: r.Text = "Medium"; break;
                case 0x0A: r.Text = "Manufacturer"; break;
                case 0x0B: r.Text = "Parameter set identification"; break;
                case 0x0C: r.Text = "Model version"; break;
                case 0x0D: r.Text = "Hardware version"; break;
                case 0x0E: r.Text = "Firmware version"; break;
                case 0x0F: r.Text = "Software version"; break;
                case 0x10: r.Text = "Customer location"; break;
                case 0x11: r.Text = "Customer"; break;
                case 0x16: r.Text = "Password"; break;
                case 0x17: r.Text = "Error flags"; break;
                case 0x1A: r.Text = "Digital output"; break;
                case 0x1B: r.Text = "Digital input"; break;
                case 0x1C: r.Text = "Baudrate"; r.Unit = "Baud"; break;
                case 0x3A: r.Text = "Dimensionless"; break;
                default:
                    if (x >= 0x48 && x <= 0x4F) { r.Text = "Voltage"; r.Unit = "V"; e = (x & 7) - 9; }
                    else if (x >= 0x50 && x <= 0x5F) { r.Text = "Current"; r.Unit = "A"; e = (x & 0xF) - 12; }
                    else r.Text = "Extension";
                    break;
            }
        }

        private static string Value(Record r, int e)
        {
            byte[] d = r.Data;
            int code = r.Dif & 0x0F;
            int vif = r.Vif & 0x7F;
            if (code == 0) return "";
            if (code == 0x0D)
            {
                if (r.DataType <= 0xBF) return Encoding.GetEncoding(28591).GetString(d);
                return ToHex(d, 0, d.Length);
            }
            if (vif == 0x6C && code == 2) return DateG(d[0] | d[1] << 8).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
            if (vif == 0x6D && code == 4)
            {
                DateTime t = DateG(d[2] | d[3] << 8).AddHours(d[1] & 0x1F).AddMinutes(d[0] & 0x3F);
                return t.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
            }
            if (vif == 0x6D && code == 6)
            {
                DateTime t = DateG(d[3] | d[4] << 8).AddHours(d[2] & 0x1F).AddMinutes(d[1] & 0x3F).AddSeconds(d[0] & 0x3F);
                return t.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            decimal v;
            if (code == 5) return ((double)BitConverter.ToSingle(d, 0) * Math.Pow(10, e)).ToString("R", CultureInfo.InvariantCulture);
            if (code >= 9)
            {
                v = 0;
                bool negative = false;
                for (int i = d.Length - 1; i >= 0; i--)
                {
                    int hi = d[i] >> 4, lo = d[i] & 0x0F;
                    if (i == d.Length - 1 && hi == 0x0F) { negative = true; hi = 0; }
                    if (hi > 9 || lo > 9) return ToHex(d, 0, d.Length);
                    v = v * 100 + hi * 10 + lo;
                }
                if (negative) v = -v;
            }
            else
            {
                long l = 0;
                for (int i = d.Length - 1; i >= 0; i--) l = (l << 8) | d[i];
                int bits = d.Length * 8;
                if (bits < 64 && (l & (1L << (bits - 1))) != 0) l -= 1L << bits;
                v = l;
            }
            for (; e > 0; e--) v *= 10;
            for (; e < 0; e++) v /= 10;
            return v.ToString(CultureInfo.InvariantCulture);
        }

        private static DateTime DateG(int g)
        {
            int day = g & 0x1F, month = (g >> 8) & 0x0F, year = ((g >> 5) & 0x07) | ((g >> 9) & 0x78);
            try { return new DateTime(2000 + year, month, day); }
            catch (ArgumentException) { return DateTime.MinValue; }
        }

        private string Cooked(bool hex)
        {
            if (_frame == null) return "";
            StringBuilder sb = new StringBuilder(Prefix());
            sb.Append(_header);
            string fmt = hex ? "X" : "D";
            for (int i = 0; i < _records.Count; i++)
            {
                Record r = _records[i];
                sb.Append('|');
                sb.Append((i + 1).ToString(fmt + "3")).Append(r.Dif.ToString(fmt + "3")).Append(r.Vif.ToString(fmt + "3"))
                  .Append(r.Vife.ToString(fmt + "3")).Append(r.Storage.ToString(fmt + "10")).Append(r.Tariff.ToString(fmt + "5"))
                  .Append(r.SubUnit.ToString(fmt + "5")).Append(r.Data.Length.ToString(fmt + "4"));
                sb.Append(r.TypeName.PadRight(5).Substring(0, 5)).Append(Functions[r.Function]).Append(r.Text);
                if (r.Unit != "") sb.Append(" [").Append(r.Unit).Append(']');
                sb.Append('|').Append(r.Value);
            }
            if (_records.Count > 0) sb.Append('|');
            return sb.ToString();
        }

        private string Prefix()
        {
            if (_frame == null) return "";
            int c = 0, a = 0, ci = 0;
            if (_frame[0] == 0xE5) c = 0xE5;
            else if (_frame[0] == 0x10) { c = _frame[1]; a = _frame[2]; }
            else if (_frame.Length >= 7) { c = _frame[4]; a = _frame[5]; ci = _frame[6]; }
            return APPReceiveTest.ToString("00") + c.ToString("X2") + a.ToString("X2") + ci.ToString("X2") + _frame.Length.ToString("X4");
        }
        #endregion

        #region helpers
        private static bool IsCI(byte b)
        {
            return b == 0x72 || b == 0x76 || b == 0x78 || b == 0x7A;
        }

        private static bool IsDate(string s)
        {
            DateTime d;
            return DateTime.TryParseExact(s.Trim(), new[] { "dd.MM.yy HH:mm", "dd.MM.yy", "dd.MM.yyyy HH:mm", "dd.MM.yyyy", "dd.MM.yy HH:mm:ss", "dd.MM.yyyy HH:mm:ss" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        }

        private static string ManufacturerText(int m)
        {
            return new string(new[] { (char)(((m >> 10) & 0x1F) + 64), (char)(((m >> 5) & 0x1F) + 64), (char)((m & 0x1F) + 64) });
        }

        private static string ToHex(byte[] b, int start, int count)
        {
            StringBuilder sb = new StringBuilder(count * 2);
            for (int i = start; i < start + count; i++) sb.Append(b[i].ToString("X2"));
            return sb.ToString();
        }

        private static byte[] FromHex(string hex)
        {
            hex = (hex ?? "").Replace(" ", "").Replace("-", "");
            if (hex.Length % 2 == 1) hex += "0";
            byte[] b = new byte[hex.Length / 2];
            for (int i = 0; i < b.Length; i++) b[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            return b;
        }
        #endregion
    }
}
