using System.IO.Ports;

namespace BinaryCommands
{
	/// <summary>
	/// A serial port that also holds a bool telling us if we have already applied the event delegate to the port.
	/// </summary>
	class SerialComPort : SerialPort
	{
		/// <summary>
		/// A boolean to tell if we've applied the event delegate to this port yet. 
		/// </summary>
		internal bool DataReceivedAssigned = false;
	}
}
