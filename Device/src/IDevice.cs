/*
 * Declares the operations a device implementation offers. Every member takes the same connection
 * parameters: COM port, baud rate, timeout offset and FIFO flag. The two searches run under a
 * BackgroundWorker with its DoWorkEventArgs, and the other four target one primary address and
 * return a bool.
 */
using System;
using System.ComponentModel;
using AMBUSWinIILanguage;
using DeviceDriver;

namespace Device
{
    public interface IDevice
    {
        void PrimarySearch(BackgroundWorker bgwWorker, DoWorkEventArgs e,
                  int intComPort, int intBaudrate, int intTimeoutOffset, bool useFIFO, int intLowerValue, int intUpperValue);

        /// <summary>
        /// Unlike PrimarySearch, the lower bound comes as a byte array while the upper bound stays
        /// an int, and a flag selects backward order.
        /// </summary>
        void SecondarySearch(BackgroundWorker bgwWorker, DoWorkEventArgs args,
                             int intComPort, int intBaudrate, int intTimeoutOffset, bool useFIFO,
                             byte[] btyLowerValue, int intUpperValue, bool bolBackward);

        bool SetDate(int intComPort, int intBaudrate, int intTimeoutOffset, bool useFIFO, int intPrimaryAddress, DateTime dttDate);

        bool SetBillingDate(int intComPort, int intBaudrate, int intTimeoutOffset, bool useFIFO, int intPrimaryAddress, int intBillingDateNumber, DateTime dttDate);

        bool SetBaudrate(int intComPort, int intBaudrate, int intTimeoutOffset, bool useFIFO, int intPrimaryAddress, int intNewBaudrate);

        bool ApplicationReset(int intComPort, int intBaudrate, int timeoutOffset, bool useFIFO, int intPrimaryAddress);

    }
}
