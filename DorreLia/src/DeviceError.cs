namespace DorreLia
{
	/// <summary>
	/// Reports a communication error of the driver.
	/// </summary>
	public delegate void DeviceError(object sender, CommError e);
}
