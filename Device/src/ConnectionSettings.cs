/*
 * Serializable holder for serial connection choices: category, COM port, baud rate, timeout offset
 * and FIFO use.
 */
using System; 

namespace Device { 
    [Serializable] 
    public class ConnectionSettings {
        public int ConnectionCategory;
        public int ComPort = 1;
        public int Baudrate = 2400;
        public int TimeoutOffset = 500;
        public bool UseFIFO = true;
    }
}
