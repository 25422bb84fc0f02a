/*
 * Builds the baud-rate command for the ED Bluetooth adapter as a sequence of pairs, each a 0xFF
 * byte followed by a code byte. Each constructor maps its arguments to fixed code bytes through
 * switch tables and throws for any value outside a table. ToBytes then writes one pair for each
 * field that holds a non-zero code.
 */
using System;
using System.Collections.Generic;

namespace Dradatia.Interfaces.Mbus.Com
{
    public class msgBT_ED_SetBaudrate : iMessage
    {
        #region Member
        /// <summary>
        /// Zero means unset, and ToBytes skips any field that is still zero.
        /// </summary>
        byte _Baudrate = 0;
        byte _Databits = 0;
        byte _Stopbits = 0;
        byte _Parity = 0;
        bool _isValid = false;

        #endregion


        #region interface implementation

        public bool isValid
        {
            get { return _isValid; }
        }


        public byte[] ToBytes()
        {
            // A capacity of 8 holds four pairs.
            List<byte> MyByteList = new List<byte>(8);

            // Worked example: the four-argument constructor with 7, Even, 1 and 300 gives the six
            // bytes FF 30 FF 4A FF 45 (baud, then stop bits, then parity).
            if (_Baudrate != 0)
            {
                MyByteList.Add(0xFF);
                MyByteList.Add(_Baudrate);
            }
            if (_Databits != 0)
            {
                MyByteList.Add(0xFF);
                MyByteList.Add(_Databits);
            }
            if (_Stopbits != 0)
            {
                MyByteList.Add(0xFF);
                MyByteList.Add(_Stopbits);
            }
            if (_Parity != 0)
            {
                MyByteList.Add(0xFF);
                MyByteList.Add(_Parity);
            }
            return MyByteList.ToArray();
        }

        #endregion

        #region constructor

        /// <summary>
        /// Sets only the baud code, so ToBytes returns two bytes; for example, 600 gives FF 31.
        /// </summary>
        public msgBT_ED_SetBaudrate(int intBaudrate)
        {
            switch (intBaudrate)
            {
                case 300:
                    _Baudrate = 0x30;
                    break;
                case 600:
                    _Baudrate = 0x31;
                    break;
                case 1200:
                    _Baudrate = 0x32;
                    break;
                case 2400:
                    _Baudrate = 0x33;
                    break;
                case 4800:
                    _Baudrate = 0x34;
                    break;
                case 9600:
                    _Baudrate = 0x35;
                    break;
                default:
                    // Any rate other than the six listed throws here. A caller that builds the
                    // message before writing it therefore sends nothing.
                    throw new Exception(string.Format("msgBT_ED_SetBaudrate: Baudrate not supported: {0}", intBaudrate));
            }
        }

        /// <summary>
        /// Maps baud rate, parity and stop bits in that order. The first unsupported value throws,
        /// and the later fields stay unset.
        /// </summary>
        public msgBT_ED_SetBaudrate(int intDatenbits, enuParity eParity, int intStopbits, int intBaudrate)
        {
            switch (intBaudrate)
            {
                case 300:
                    _Baudrate = 0x30;
                    break;
                case 600:
                    _Baudrate = 0x31;
                    break;
                case 1200:
                    _Baudrate = 0x32;
                    break;
                case 2400:
                    _Baudrate = 0x33;
                    break;
                case 4800:
                    _Baudrate = 0x34;
                    break;
                case 9600:
                    _Baudrate = 0x35;
                    break;
                default:
                    throw new Exception(string.Format("msgBT_ED_SetBaudrate: Baudrate not supported: {0}", intBaudrate));
            }

            switch (eParity)
            {
                case enuParity.Even:
                    _Parity = 0x45;
                    break;
                case enuParity.Odd:
                    _Parity = 0x4F;
                    break;
                case enuParity.None:
                    _Parity = 0x4E;
                    break;
                default:
                    throw new Exception(string.Format("msgBT_ED_SetBaudrate: Parity not supported: {0}", eParity.ToString()));
            }

            switch (intStopbits)
            {
                case 1:
                    _Stopbits = 0x4A;
                    break;
                case 2:
                    _Stopbits = 0x4B;
                    break;
                default:
                    throw new Exception(string.Format("msgBT_ED_SetBaudrate: Stopbits not supported: {0}", intStopbits));
            }
            // Reached only when all three switches found a match.
            _isValid = true;
        }
        #endregion

        /// <summary>
        /// Always throws, so this message cannot be copied through iMessage.
        /// </summary>
        public iMessage Copy()
        {
            throw new Exception("msgBT_ED_SetBaudrate not supported!");
        }
    }
}
