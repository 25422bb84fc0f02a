/*
 * Defines the connection-state and parity enums; each parity member's value is its letter code.
 */
using System.IO.Ports;

namespace Dradatia.Interfaces.Mbus.Com
{
    #region Enums

    public enum enuConnectionState
    {
        Disconnected, Connecting, Connected
    }

    public enum enuParity
    {
        Even = 'E',
        Odd = 'O',
        None = 'N',
        Space = 'S',
        Mark = 'M'
    }
    #endregion


}
