/*
 * Drives an M-Bus device through the native DeviceConnection.dll: connection settings are stored
 * in properties, then connect() opens the link and pages addressed by column and row are read or
 * written as raw byte requests. readPage opens the connection on demand, writePage sends ASCII
 * page data, and setPrimaryAddress changes the device address and reopens the link with it. Native
 * error codes are turned into readable text in LastError by DllError. While Record is on, each
 * successful write is kept in a list, which can be saved to XML and later loaded and written back
 * to a device.
 */
using System;
using System.Reflection;
using PluginInterface;
using IPageData;
using MySmartPage;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using BRIBEVIO.Helper;

namespace DorreLia
{
	internal class DorreLia
	{
		#region PrivateMembers
		/// <summary>
		/// Set to true only by a successful connect and to false by a successful disconnect;
		/// readPage checks it to decide whether to connect first.
		/// </summary>
		private bool m_Connected;
		private int m_ConnectionCategory;
		private int m_ConnectionType;
		private string m_COMPort;
		private int m_Baudrate;
		private int m_PrimaryAddress;
		private int m_SecondaryAddress;
		private string m_LastError;
		private bool m_Record;

		/// <summary>
		/// Looks up strings in the "&lt;assembly name&gt;.Text" resource embedded in this assembly;
		/// T reads from it.
		/// </summary>
		private static ResourceManager s_ResourceManager = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".Text", Assembly.GetExecutingAssembly());
		private static string s_LastError = "";
		#endregion

		#region PublicMembers
		/// <summary>
		/// Handed to MyPageFactory.getPage for every page that readPage builds.
		/// </summary>
		public DataControl.PrepareWriteHandler PrepareWriteHandler;

		/// <summary>
		/// Native entry points use cdecl and pass strings as ANSI; each one reports its result
		/// through intErrorCode, which callers treat as success only when it is 0.
		/// </summary>
		[DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public extern static void initConnection(ref int intErrorCode, int intConnectionCategory, int intConnectionType,
			string chrDeviceName, int intBaudRate, int intPrimaryAddress, int intSecondaryAddress);
		[DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public extern static void closeConnection(ref int intErrorCode);
		[DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public extern static void LLFunction(ref int intErrorCode, [MarshalAs(UnmanagedType.LPArray)] byte[] lpcAswer,
			byte bytCommand, [MarshalAs(UnmanagedType.LPArray)] byte[] chrData, int intDataLength);
		[DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public extern static void HLFunction(ref int intErrorCode, ref int intReturnValueLength,
			[MarshalAs(UnmanagedType.LPArray)] byte[] chrReturnValue, [MarshalAs(UnmanagedType.LPArray)] byte[] chrCommand,
			int intCommandLength, bool bolDoREQ_UD2);
		[DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public extern static void getLastErrorMessage([MarshalAs(UnmanagedType.LPArray)] byte[] lpcErrorMessage);
		[DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public extern static void enableLogger(int intEnable);
		[DllImport("DeviceConnection.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		public extern static void setTimeoutOffset(int timeoutOffset);

		public event DeviceError CommunicationError;
		public int ConnectionCategory
		{
			get { return m_ConnectionCategory; }
			set { m_ConnectionCategory = value; }
		}
		public int ConnectionType
		{
			get { return m_ConnectionType; }
			set { m_ConnectionType = value; }
		}
		public string COMPort
		{
			get { return m_COMPort; }
			set { m_COMPort = value; }
		}
		public int Baudrate
		{
			get { return m_Baudrate; }
			set { m_Baudrate = value; }
		}
		public int PrimaryAddress
		{
			get { return m_PrimaryAddress; }
			set { m_PrimaryAddress = value; }
		}
		public int SecondaryAddress
		{
			get { return m_SecondaryAddress; }
			set { m_SecondaryAddress = value; }
		}
        /// <summary>
        /// Applied through setTimeoutOffset at the start of every connect, before the link is
        /// opened.
        /// </summary>
        public int TimeoutOffset { get; set; }
		public string VersionByte
		{
			get { return "E0"; }
		}
		public string Manufacturer
		{
			get { return "AMT"; }
		}

		public string LastError
		{
			get { return m_LastError; }
			internal set { m_LastError = value; }
		}
		public bool Record
		{
			get { return m_Record; }
			set { m_Record = value; }
		}
		#endregion

		/// <summary>
		/// Returns the resource text for id; if the lookup throws, a message box shows the
		/// exception and an empty string is returned.
		/// </summary>
		public static string T(string id)
		{
			string text = "";
			try
			{
				text = s_ResourceManager.GetString(id);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "DorreLia - Text Ressource laden");
			}
			return text;
		}

		public DorreLia()
		{
		}

		/// <summary>
		/// Decodes the whole 256-byte buffer with the system default code page, so any bytes after
		/// the message, including zeros, end up in the string.
		/// </summary>
		public static string getLastErrorMessage()
		{
			byte[] chrErrorMessage = new byte[256];
			getLastErrorMessage(chrErrorMessage);
			return System.Text.Encoding.Default.GetString(chrErrorMessage);
		}

		/// <summary>
		/// On failure DllError fills LastError first, and then an exception is thrown carrying the
		/// code and the native message.
		/// </summary>
		public void connect()
		{
			int error = 0;

			setTimeoutOffset(this.TimeoutOffset);
			initConnection(ref error, this.ConnectionCategory, this.ConnectionType, this.COMPort, this.Baudrate, this.PrimaryAddress, this.SecondaryAddress);
			if (error == 0)
				m_Connected = true;
			else
			{
				DllError(error);
				throw new Exception(error.ToString() + ": " + getLastErrorMessage());
			}
		}

		/// <summary>
		/// Does nothing when no connection is open.
		/// </summary>
		public void disconnect()
		{
			if (m_Connected)
			{
				int error = 0;
				closeConnection(ref error);
				if (error == 0)
					m_Connected = false;
				else
				{
					DllError(error);
					throw new Exception(error.ToString() + ": " + getLastErrorMessage());
				}
			}
		}
		/// <summary>
		/// Reports a fixed grid of 10 columns by 12 rows without asking the device.
		/// </summary>
		public void getMatrixInformation(ref uint MaxColumns, ref uint MaxRows, Progress.CalculatedProgress progress)
		{
			try
			{
				MaxColumns = 10;
				MaxRows = 12;
			}
			catch (Exception ex)
			{
				MaxColumns = 0;
				MaxRows = 0;
				this.LastError = ex.ToString();
				throw ex;
			}
		}
		/// <summary>
		/// Sends command 0x02 with the column and row, each cast to a byte (column 257 becomes 1),
		/// and builds a page from the 256-byte answer. Errors are not thrown: the method returns
		/// null and LastError holds the cause. When not connected it connects and calls itself
		/// once; if connect throws, the catch returns null.
		/// </summary>
		public IPage readPage(int intSpalte, int intZeile)
		{
			IPage page = null;
			try
			{
				if (m_Connected)
				{
					int error = 0;
					byte command = 0x02; // Datenausgabe
					byte[] data = new byte[256];
					byte[] request = new byte[2] { (byte)intSpalte, (byte)intZeile };
					LLFunction(ref error, data, command, request, request.Length);
					DllError(error);
					if (error == 0)
						page = MyPageFactory.getPage(data, PrepareWriteHandler);
				}
				else
				{
					connect();
					page = readPage(intSpalte, intZeile);
				}
			}
			catch (Exception ex)
			{
				this.LastError = ex.ToString();
			}
			return page;
		}
		/// <summary>
		/// Request layout is column, row, data length, then the data as ASCII, so "12" gives
		/// {column, row, 2, '1', '2'}. The length check keeps the length within one byte; empty or
		/// 240+ character data is silently skipped.
		/// </summary>
		internal void writePage(IPage page)
		{
			string data = page.getMBusData();
			if (0 < data.Length && data.Length < 240)
			{
				int error = 0;
				byte command = 0x03; // Daten schreiben
				byte[] ret = new byte[256];
				byte[] request = new byte[data.Length + 3];
				request[0] = (byte)page.Column;
				request[1] = (byte)page.Row;
				request[2] = (byte)data.Length;
				// ASCII encoding replaces any non-ASCII character with '?'.
				System.Text.Encoding.ASCII.GetBytes(data, 0, data.Length, request, 3);
				LLFunction(ref error, ret, command, request, request.Length);
				if (error != 0)
				{
					DllError(error);
					MessageBox.Show(T("MBusSchreibfehler") + data, "ERROR: " + error.ToString());
				}
				else
				{
					// Writing a NumberPage at row 7, column 2 also updates SecondaryAddress, so
					// the next connect uses the new value.
					if (7 == page.Row && 2 == page.Column && page is NumberPage)
						SecondaryAddress = ((NumberPage)page).intValue;
					ValidPage vp = page as ValidPage;
					// Only pages written without error are recorded, and only ValidPage instances
					// while Record is true.
					if (Record && vp != null)
						m_Records.Add(vp);
				}
			}
		}

		/// <summary>
		/// Sends the address-change request, then on success closes and reopens the link with the
		/// new primary address. Returns true only if the request and the reopen both succeed;
		/// exceptions are stored in LastError and give false.
		/// </summary>
		internal bool setPrimaryAddress(byte primary)
		{
			bool ret = false;
			try
			{
				int error = 0;
				int count = 0;
				byte[] request = new byte[4] {				//Anfrage
					0x51,									//Master schreibt an die Slave-Adresse
					0x01,									//Länge der Anfrage = 1
					0x7a,									//MBus-Befehl
					primary									//Neue Primäradresse
				};
				byte[] LocManID = new byte[256];			//Hersteller ID Puffer
				HLFunction(ref error, ref count, LocManID, request, request.Length, false);
				DllError(error);
				if (error == 0)		// Adresse erfolgreich geschrieben
				{
					ret = true;
					// The close result is overwritten by initConnection, so the final check
					// reflects only the reopen. PrimaryAddress is updated even if the reopen
					// fails.
					closeConnection(ref error);
					initConnection(ref error, ConnectionCategory, ConnectionType, COMPort, Baudrate, primary, SecondaryAddress);
					PrimaryAddress = primary;
				}
				ret &= ( error == 0 );
			}
			catch (Exception ex)
			{
				this.LastError = ex.ToString();
			}
			return ret;
		}

		/// <summary>
		/// Builds "code (DeviceConnection.dll): text", for example "13001 (DeviceConnection.dll):
		/// Coudn't open COM-Port."; unknown codes keep only the prefix. Code 0 still overwrites
		/// LastError with "No Error".
		/// </summary>
		internal void DllError(int error)
		{
			LastError = String.Format("{0} (DeviceConnection.dll): ", error);
			switch (error)
			{
				case 0:
					LastError += "No Error";
					break;
				case 13000:
					LastError += "Coudn't close COM-Port.";
					break;
				case 13001:
					LastError += "Coudn't open COM-Port.";
					break;
				case 13002:
					LastError += "Coudn't send message.";
					break;
				case 13003:
					LastError += "Coudn't read M-Bus header.";
					break;
				case 13004:
					LastError += "Invalid M-Bus header.";
					break;
				case 13005:
					LastError += "Coudn't read M-Bus body.";
					break;
				case 13006:
					LastError += "Invalid M-Bus body.";
					break;
				case 13007:
					LastError += "No answer received from the device, command wasn't executed.";
					break;
				case 13008:
					LastError += "Coudn't send the whole message.";
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Filled by writePage while Record is on; ReadRecords replaces the whole list.
		/// </summary>
		List<ValidPage> m_Records = new List<ValidPage>();
		internal void ClearRecords()
		{
			m_Records.Clear();
		}
		/// <summary>
		/// Serializes the list with the page types from MyPageFactory.GetTypes. Returns the number
		/// of records, or 0 after showing the exception if saving fails.
		/// </summary>
		internal int WriteRecords(string file)
		{
			int count = 0;
			try
			{
				XMLSerializer.saveObject(file, m_Records, m_Records.GetType(), MyPageFactory.GetTypes());
				count = m_Records.Count;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "WriteRecords(" + file + ")");
			}
			return count;
		}
		/// <summary>
		/// Iterates over a copy because writePage adds to m_Records while Record is on, which would
		/// otherwise change the list during the loop. The count includes records that writePage
		/// skipped or failed to write; a load error shows a message and returns the count reached
		/// so far.
		/// </summary>
		internal int ReadRecords(string file)
		{
			int count = 0;
			try
			{
				m_Records = (List<ValidPage>)XMLSerializer.loadObject(file, m_Records.GetType(), MyPageFactory.GetTypes());
				foreach (ValidPage rec in m_Records.ToArray())
				{
					writePage(rec);
					count++;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "ReadRecords(" + file + ")");
			}
			return count;
		}
	}
	/// <summary>
	/// Holds the data, number and description of an error; the values are fixed at construction,
	/// and the default constructor gives empty strings and 0.
	/// </summary>
	public class CommError : EventArgs
	{
		private string m_MBusData;
		private int m_Number;
		private string m_Description;

		public CommError()
		{
			m_MBusData = "";
			m_Number = 0;
			m_Description = "";
		}

		public CommError(string data, int number, string description)
		{
			m_MBusData = data;
			m_Number = number;
			m_Description = description;
		}

		public string MBusData
		{
			get { return m_MBusData; }
		}
		public int Number
		{
			get { return m_Number; }
		}
		public string Description
		{
			get { return m_Description; }
		}
	}


}
