using System;
using System.IO.Ports;

namespace BusLibrary
{
    /// <remarks>
    /// Don't create objects of this class manually, instead use <see cref="SerialList.GetPort"/>.
    /// </remarks>
    public class SerialPortEx : SerialPort
    {
        /// <summary>
        /// Read timeout buffer when reading a bus connection.
        /// </summary>
        public static readonly int READ_TIMEOUT = 100;

        /// <summary>
        /// Write timeout buffer when writing a bus connection.
        /// </summary>
        public static readonly int WRITE_TIMEOUT = 100;

        /// <summary>
        /// Packet validator function.
        /// </summary>
        public Func<byte[], bool> IsValid { get; set; }

        #region Constructor

        /// <summary>
        /// Internal so that ports come only from the library. The base constructor only stores the
        /// port name and baud rate and does not open the port. IsValid stays null until a caller
        /// assigns it.
        /// </summary>
        internal SerialPortEx(string port, int baud) : base(port, baud)
        {
        }

        #endregion
    }
}
