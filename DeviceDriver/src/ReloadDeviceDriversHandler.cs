/*
 * Declares a delegate type that takes no parameters and returns nothing.
 */
namespace DeviceDriver
{
	public delegate void ReloadDeviceDriversHandler();
}
