/*
 * Defines baud-rate command messages for three Bluetooth adapter variants, each implementing
 * iMessage. Each constructor maps a baud rate to an adapter code and always marks the message
 * valid. Rates outside the table get a fallback code instead of an exception. ToBytes frames that
 * code with fixed prefix bytes and ASCII text. The KE message has a second, programming form
 * chosen by one special rate and cannot be copied. The two M2C messages copy their code and
 * validity into a fresh instance through a private constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Dradatia.Interfaces.Mbus.Com
{
    public class msgBT_KE_SetBaudrate : iMessage
    {
        #region Member
        /// <summary>
        /// An index that ToBytes writes as decimal ASCII digits in the non-programming form.
        /// </summary>
        int _intBTBaudrate = 0;
        /// <summary>
        /// Set and read only in the programming form.
        /// </summary>
        byte _SpeedDivisor1;
        byte _SpeedDivisor2;
        bool _isValid = false;
        bool _blnProgramming = false;
        #endregion


        #region interface implementation

        public bool isValid
        {
            get { return _isValid; }
        }

        

        public byte[] ToBytes()
        {
            ASCIIEncoding ascii = new ASCIIEncoding();

            List<byte> MyByteList = new List<byte>(12);

            // Both forms start with these two bytes and end with 0xFF; only the text and payload
            // in between differ.
            MyByteList.Add(0xFE);
            MyByteList.Add(0xFE);

            // Programming form: the two divisor bytes are sent raw after the text, not as digits.
            if(_blnProgramming)
            {
                MyByteList.AddRange(ascii.GetBytes("BLUE37E1"));
                MyByteList.Add(_SpeedDivisor1);
                MyByteList.Add(_SpeedDivisor2);
            }
            else
            {
                // Example: for 9600 the index 5 becomes the single ASCII digit '5'. The frame is
                // FE FE, the eight text bytes, '5' and FF, twelve bytes in all, which matches the
                // list capacity.
                MyByteList.AddRange(ascii.GetBytes("BLUE07E1"));
                MyByteList.AddRange(ascii.GetBytes(_intBTBaudrate.ToString()));
            }
            MyByteList.Add(0xFF);

            return MyByteList.ToArray();
        }
        #endregion

        #region constructor

        public msgBT_KE_SetBaudrate(int intDatenbits, enuParity charParity, int intStopbits, int intBaudrate)
        {
            // Reset first, so only the 1220 case below selects the programming form.
            _blnProgramming = false;
            switch (intBaudrate)
            {
                case 300:
                    _intBTBaudrate = 0;
                    break;
                case 600:
                    _intBTBaudrate = 1;
                    break;
                case 1200:
                    _intBTBaudrate = 2;
                    break;
                // 1220 is the only rate that switches to the programming form; it uses a fixed
                // divisor pair instead of an index.
                case 1220:
                    _SpeedDivisor1 = 0x00;
                    _SpeedDivisor2 = 0xBC;
                    _blnProgramming = true;
                    break;
                case 2400:
                    _intBTBaudrate = 3;
                    break;
                case 4800:
                    _intBTBaudrate = 4;
                    break;
                case 9600:
                    _intBTBaudrate = 5;
                    break;
                case 19200:
                    _intBTBaudrate = 6;
                    break;
                case 38400:
                    _intBTBaudrate = 7;
                    break;
                case 57600:
                    _intBTBaudrate = 8;
                    break;
                // Unlisted rates fall back to index 0, the same code as 300, and no error is
                // raised.
                default:
                    _intBTBaudrate = 0;
                    break;
            }
            // Set unconditionally, because every rate maps to some code.
            _isValid = true;
        }
        #endregion

        public iMessage Copy()
        {
            throw new Exception("msgBT_KE_SetBaudrate not supported!");
        }
    }





    /// <summary>
    /// Frames three 0xFE bytes followed by the rate index as ASCII digits, with no closing byte.
    /// </summary>
    public class msgBT_M2Cv2_SetBaudrate : iMessage
    {
        #region Member
        int _intBTBaudrate = 0;
        bool _isValid = false;
        #endregion


        #region interface implementation

        public bool isValid
        {
            get { return _isValid; }
        }



        public byte[] ToBytes()
        {
            ASCIIEncoding ascii = new ASCIIEncoding();

            // A capacity of 4 fits the three prefix bytes plus one digit, and every index from 1
            // to 7 is one digit.
            List<byte> MyByteList = new List<byte>(4);

            MyByteList.Add(0xFE);
            MyByteList.Add(0xFE);
            MyByteList.Add(0xFE);

            MyByteList.AddRange(ascii.GetBytes(_intBTBaudrate.ToString()));
           
            return MyByteList.ToArray();
        }
        #endregion


        #region constructor

        /// <summary>
        /// Indices run from 1 for 300 up to 7 for 19200. Any other rate falls back to 1, so 38400
        /// gives the 300 code. For 9600, ToBytes returns FE FE FE '6'.
        /// </summary>
        public msgBT_M2Cv2_SetBaudrate(int intBaudrate)
        { 
            switch (intBaudrate)
            {
                case 300:
                    _intBTBaudrate = 1;
                    break;
                case 600:
                    _intBTBaudrate = 2;
                    break;
                case 1200:
                    _intBTBaudrate = 3;
                    break;
                case 2400:
                    _intBTBaudrate = 4;
                    break;
                case 4800:
                    _intBTBaudrate = 5;
                    break;
                case 9600:
                    _intBTBaudrate = 6;
                    break;
                case 19200:
                    _intBTBaudrate = 7;
                    break;
                default:
                    _intBTBaudrate = 1;
                    break;
            }
            _isValid = true;
        }

        /// <summary>
        /// Used only by Copy, which fills in the fields right after construction.
        /// </summary>
        private msgBT_M2Cv2_SetBaudrate()
        { 
        
        }

        #endregion

        #region not neccessary

        /// <summary>
        /// Copies both fields, so the copy produces the same bytes from ToBytes.
        /// </summary>
        public iMessage Copy()
        {
            msgBT_M2Cv2_SetBaudrate msgCopy = new msgBT_M2Cv2_SetBaudrate();
            msgCopy._intBTBaudrate = _intBTBaudrate;
            msgCopy._isValid = _isValid;
            return msgCopy;
        }
        #endregion
    }

    /// <summary>
    /// Uses the same rate table as the v2 message, but the frame is the ASCII text +++ followed by
    /// the index digit. For example, 2400 gives +++4.
    /// </summary>
    public class msgBT_M2C_SetBaudrate : iMessage
    {
        #region Member
        int _intBTBaudrate = 0;
        bool _isValid = false;
        #endregion


        #region interface implementation

        public bool isValid
        {
            get { return _isValid; }
        }



        public byte[] ToBytes()
        {
            ASCIIEncoding ascii = new ASCIIEncoding();

            List<byte> MyByteList = new List<byte>(4);

            // Three prefix characters plus one digit fill the list capacity of 4.
            MyByteList.AddRange(ascii.GetBytes("+++"));
            MyByteList.AddRange(ascii.GetBytes(_intBTBaudrate.ToString()));

            return MyByteList.ToArray();
        }
        #endregion


        #region constructor

        public msgBT_M2C_SetBaudrate(int intBaudrate)
        {
            switch (intBaudrate)
            {
                case 300:
                    _intBTBaudrate = 1;
                    break;
                case 600:
                    _intBTBaudrate = 2;
                    break;
                case 1200:
                    _intBTBaudrate = 3;
                    break;
                case 2400:
                    _intBTBaudrate = 4;
                    break;
                case 4800:
                    _intBTBaudrate = 5;
                    break;
                case 9600:
                    _intBTBaudrate = 6;
                    break;
                case 19200:
                    _intBTBaudrate = 7;
                    break;
                default:
                    _intBTBaudrate = 1;
                    break;
            }
            _isValid = true;
        }

        /// <summary>
        /// Used only by Copy, which sets both fields after construction.
        /// </summary>
        private msgBT_M2C_SetBaudrate()
        { 
        }
        #endregion

        #region not neccessary

        /// <summary>
        /// The copy holds the same index and validity, so it writes the same four bytes.
        /// </summary>
        public iMessage Copy()
        {
            msgBT_M2C_SetBaudrate msgCopy = new msgBT_M2C_SetBaudrate();
            msgCopy._intBTBaudrate = _intBTBaudrate;
            msgCopy._isValid = _isValid;
            return msgCopy;
        }
        #endregion
    }
}
