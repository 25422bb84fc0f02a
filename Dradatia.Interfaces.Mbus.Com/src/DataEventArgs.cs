/*
 * Declares a handler delegate taking a sender and DataEventArgs.
 */
namespace Dradatia.Interfaces.Mbus.Com
{
    public delegate void SerialPortDataTransmittedEventHandler(object sender, DataEventArgs e);
}
