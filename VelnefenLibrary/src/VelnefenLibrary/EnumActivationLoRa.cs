/*
 * Defines two LoRa activation modes with fixed numeric values: OTAA is 0 and ABP is 1.
 */
using System.IO.Ports;
using System.Media;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;

using PageTypeDefinition;

using BusLibrary;
using BaseLibrary;

using VelnefenLibrary.DataTypes;



namespace VelnefenLibrary
{ 
	public enum EnumActivationLoRa
	{
		OTAA = 0,
		ABP = 1
	}
}
