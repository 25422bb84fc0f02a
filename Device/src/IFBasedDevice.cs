/*
 * Declares delegate types for a device-list path, a changed device index, a new DeviceData and
 * search cancellation.
 */
using System.IO.Ports;
using AMBUSWinIILanguage;
using DeviceDriver;

namespace Device
{
    public delegate void DeviceListHandle(string strPath);
    public delegate void DeviceChangedHandle(int intIndex);
    public delegate void LoadNewDeviceDriverHandle(DeviceData dvdNewDevice);
    public delegate void CancelSearchHandle();
}
