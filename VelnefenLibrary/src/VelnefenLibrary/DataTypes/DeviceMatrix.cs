/*
 * Holds a device's page matrix as a list of Page objects, plus direct references to pages with
 * special roles that callers assign through public setters. Cell finds a page by row and column
 * with a depth-first search. That search also descends into the selected sub-pages of list pages
 * and into each page's own PageList, so nested pages are found as well as top-level ones. The
 * Get…Cell helpers report where a role page sits, or report that it is absent. Errors raised
 * during a search are kept in LastError instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;

using BaseLibrary;

using BRIBEVIO.Helper;

using PageTypeDefinition;

namespace VelnefenLibrary.DataTypes
{
	/// <summary>
	/// LastError is marked XmlIgnore, so XML serialization of the matrix leaves the error text out.
	/// </summary>
	[Serializable]
	public class DeviceMatrix : IMatrix
	{
		/// <summary>
		/// Starts empty and is set only when a Cell search throws. It is never cleared here, so it
		/// can still hold an error from an earlier call.
		/// </summary>
		private string m_LastError = "";
		[XmlIgnore]
		public string LastError { get { return m_LastError; } private set { m_LastError = value; } }
		/// <summary>
		/// MaxColumns and Rows are stored as given. This class never checks them against the pages
		/// in the list, and Cell does not use them.
		/// </summary>
		private int _intMaxColumns;
		private int _intRows;
		private FirmwareSettings _fwsFirmwareSettings = null;
		/// <summary>
		/// Top-level list that Cell searches when no list is passed. While it is null, every search
		/// returns null.
		/// </summary>
		private List<Page> _arlMatrix = null;

		/// <summary>
		/// All role references start as null and change only through their public setters. Each
		/// Get…Cell helper treats null as "not present".
		/// </summary>
		private Page _pgaHeatCarrier = null;
		private Page _pgaImpulseValue = null;
		private Page _pgaMountingLine = null;
		private Page _pgaHeatSensor = null;

		private Page _pgaMBusChannel = null;
		private Page _pgaMBusInfoLayerPage = null;
		private Page _pgaPrimaryAddress = null;
		private Page _pgaSecondaryAddress = null;
		private Page _pgaMBusBaudRate = null;

		private Page _pgaBACnetInfoLayerPage = null;
		private Page _pgaBACnetAddress = null;
		private Page _pgaBACnetDIN = null;
		private Page _pgaBACnetMode = null;

		private Page _pgaTimeDat = null;
		
		private Page _pgaUnitsInfopage = null;
		private Page _pgaInputsInfopage = null;
		private Page _pgaInputsSTA = null;

		private Page _pgaOutputsInfopage = null;
		private Page _pgaOutputsFct = null;
		private Page _pgaOutputsAct = null;
		private Page _pgaOutputsSTA = null;

		private Page _pgaIOutInfopage = null;
		private Page _pgaIOutFct = null;
		private Page _pgaIOutDo = null;

		private Page _pgaModbusInfopage = null;
		private Page _pgaModbusAdr = null;
		private Page _pgaModbusBau = null;
		private Page _pgaModbusPar = null;

		private Page _pgaN2BusInfopage = null;
		private Page _pgaN2BusAdr = null;
		private Page _pgaConfigLoc = null;
		private Page _pgaSystemFW = null;

		private Page _pgaAccessCounter1 = null;
		private Page _pgaAccessCounter2 = null;
		private Page _pgaAccessCounter3 = null;

		public Page AccessCounter1
		{
			get { return _pgaAccessCounter1; }
			set { _pgaAccessCounter1 = value; }
		}
		public Page AccessCounter2
		{
			get { return _pgaAccessCounter2; }
			set { _pgaAccessCounter2 = value; }
		}
		public Page AccessCounter3
		{
			get { return _pgaAccessCounter3; }
			set { _pgaAccessCounter3 = value; }
		}

		public FirmwareSettings FirmwareSettings
		{
			get { return _fwsFirmwareSettings; }
			set { _fwsFirmwareSettings = value; }
		}
		public List<Page> Matrix
		{
			get { return _arlMatrix; }
			set { _arlMatrix = value; }
		}
		public int MaxColumns
		{
			get { return _intMaxColumns; }
			set { _intMaxColumns = value; }
		}
		public int Rows
		{
			get { return _intRows; }
			set { _intRows = value; }
		}
		public Page HeatCarrier
		{
			get { return _pgaHeatCarrier; }
			set { _pgaHeatCarrier = value; }
		}
		public Page ImpulseValue
		{
			get { return _pgaImpulseValue; }
			set { _pgaImpulseValue = value; }
		}
		/// <summary>
		/// These unit pages are auto-properties without a named backing field, but they behave like
		/// the other role properties.
		/// </summary>
		public Page EnergyUnit { get; set; }
		public Page EnergyResolution { get; set; }
		public Page VolumeUnit { get; set; }
		public Page EnergyPulseUnit { get; set; }
		public Page VolumePulseUnit { get; set; }
		public Page MountingLine
		{
			get { return _pgaMountingLine; }
			set { _pgaMountingLine = value; }
		}
		public Page HeatSensor
		{
			get { return _pgaHeatSensor; }
			set { _pgaHeatSensor = value; }
		}
		public Page MBusChannel
		{
			get { return _pgaMBusChannel; }
			set { _pgaMBusChannel = value; }
		}
		public Page MBusInfoLayerPage
		{
			get { return _pgaMBusInfoLayerPage; }
			set { _pgaMBusInfoLayerPage = value; }
		}
		public Page PrimaryAddress
		{
			get { return _pgaPrimaryAddress; }
			set { _pgaPrimaryAddress = value; }
		}
		public Page SecondaryAddress
		{
			get { return _pgaSecondaryAddress; }
			set { _pgaSecondaryAddress = value; }
		}
		public Page MBusBaudRate
		{
			get { return _pgaMBusBaudRate; }
			set { _pgaMBusBaudRate = value; }
		}
		public Page BACnetInfoLayerPage
		{
			get { return _pgaBACnetInfoLayerPage; }
			set { _pgaBACnetInfoLayerPage = value; }
		}
		public Page BACnetAddress
		{
			get { return _pgaBACnetAddress; }
			set { _pgaBACnetAddress = value; }
		}
		public Page BACnetDIN
		{
			get { return _pgaBACnetDIN; }
			set { _pgaBACnetDIN = value; }
		}
		public Page BACnetMode
		{
			get { return _pgaBACnetMode; }
			set { _pgaBACnetMode = value; }
		}
		public Page TimeDate
		{
			get { return _pgaTimeDat; }
			set { _pgaTimeDat = value; }
		}
		public Page InputsInfoPage
		{
			get { return _pgaInputsInfopage; }
			set { _pgaInputsInfopage = value; }
		}
		public Page UnitsInfoPage
		{
			get { return _pgaUnitsInfopage; }
			set { _pgaUnitsInfopage = value; }
		}
		public Page InputsState
		{
			get { return _pgaInputsSTA; }
			set { _pgaInputsSTA = value; }
		}
		public Page OutputsInfoPage
		{
			get { return _pgaOutputsInfopage; }
			set { _pgaOutputsInfopage = value; }
		}
		public Page OutputsFunction
		{
			get { return _pgaOutputsFct; }
			set { _pgaOutputsFct = value; }
		}
		public Page OutputsActive
		{
			get { return _pgaOutputsAct; }
			set { _pgaOutputsAct = value; }
		}
		public Page OutputsState
		{
			get { return _pgaOutputsSTA; }
			set { _pgaOutputsSTA = value; }
		}
		public Page IOutInfoPage
		{
			get { return _pgaIOutInfopage; }
			set { _pgaIOutInfopage = value; }
		}
		public Page IOutFunction
		{
			get { return _pgaIOutFct; }
			set { _pgaIOutFct = value; }
		}
		public Page IOutDo
		{
			get { return _pgaIOutDo; }
			set { _pgaIOutDo = value; }
		}
		public Page ModbusInfoPage
		{
			get { return _pgaModbusInfopage; }
			set { _pgaModbusInfopage = value; }
		}
		public Page ModbusAddress
		{
			get { return _pgaModbusAdr; }
			set { _pgaModbusAdr = value; }
		}
		public Page ModbusBaudeRate
		{
			get { return _pgaModbusBau; }
			set { _pgaModbusBau = value; }
		}
		public Page ModbusParity
		{
			get { return _pgaModbusPar; }
			set { _pgaModbusPar = value; }
		}
		public Page N2BusInfoPage
		{
			get { return _pgaN2BusInfopage; }
			set { _pgaN2BusInfopage = value; }
		}
		public Page N2BusAddress
		{
			get { return _pgaN2BusAdr; }
			set { _pgaN2BusAdr = value; }
		}
		public Page ConfigLockLevel
		{
			get { return _pgaConfigLoc; }
			set { _pgaConfigLoc = value; }
		}
		public Page SystemFirmware
		{
			get { return _pgaSystemFW; }
			set { _pgaSystemFW = value; }
		}

		public void SetPageID()
		{
		}

		/// <summary>
		/// Searches the whole matrix; it is the same as passing a null list.
		/// </summary>
		public Page Cell(int row, int column)
		{
			return Cell(row, column, null);
		}

		/// <summary>
		/// Depth-first search. For each page in list order, the page's own position is checked
		/// first, then the selected sub-pages of a list page, then its PageList. For example,
		/// asking for (3,2) where the only match sits in the PageList of the top-level page at
		/// (3,0) gives: (3,0) does not match, it has no selected sub-pages, so its PageList is
		/// searched and the nested page is returned.
		/// </summary>
		public Page Cell(int row, int column, List<Page> arlPageList)
		{
			Page pgaPage = null;
			// A null list falls back to the top-level matrix. Recursive calls always pass a
			// non-empty list, so only the outer call uses this fallback.
			List<Page> pgaTestList = arlPageList;
			if (pgaTestList == null)
			{
				pgaTestList = _arlMatrix;
			}
			try
			{
				if (pgaTestList != null)
				{
					foreach (Page pgaCheckPage in pgaTestList)
					{
						// A page matching both row and column ends the search at once. A parent is
						// therefore found before any of its children that share its position.
						if (pgaCheckPage.Row == row
						&& pgaCheckPage.Column == column)
						{
							pgaPage = pgaCheckPage;
							break;
						}
						else if (pgaCheckPage is global::PageTypeDefinition.list_pagetyp
						&& ((global::PageTypeDefinition.list_pagetyp)pgaCheckPage).SelectedSubPages != null
						&& ((global::PageTypeDefinition.list_pagetyp)pgaCheckPage).SelectedSubPages.Count > 0)
						{
							// For a list page, only its currently selected sub-pages are searched
							// here; unselected ones are reached only if they also appear in
							// PageList.
							pgaPage = Cell(row, column, ((global::PageTypeDefinition.list_pagetyp)pgaCheckPage).SelectedSubPages);
						}
						// Runs when the sub-page search found nothing, so a page without a
						// position match can still yield a hit from its own PageList.
						if(pgaPage == null && pgaCheckPage.PageList != null &&
							 pgaCheckPage.PageList.Count > 0)
                  {
							pgaPage = Cell(row,column,pgaCheckPage.PageList);
                  }
						// Stops at the first hit. With duplicate positions, the earliest one in
						// depth-first order wins.
						if (pgaPage != null)
						{
							break;
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any exception ends the search. What was found so far, normally null, is
				// returned, and the exception text goes to LastError.
				LastError = e.ToString();
			}
			return pgaPage;
		}
		/// <summary>
		/// Returns true with the SecondaryAddress page's position, or false with row and column set
		/// to 0. Callers must check the bool, because 0,0 carries no meaning on failure.
		/// </summary>
		public bool GetMBusSecondaryCell(out int row, out int column)
		{
			bool result = false;
			row = 0;
			column = 0;
			if (SecondaryAddress != null)
			{
				row = SecondaryAddress.Row;
				column = SecondaryAddress.Column;
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Returns -1 when no M-Bus info page is assigned, otherwise that page's VirtualCell_ID.
		/// </summary>
		public int GetMBusInfoPageVirtualCellID()
		{
			int result = -1;
			if (MBusInfoLayerPage != null)
			{
				result = MBusInfoLayerPage.VirtualCell_ID;
			}
			return result;
		}
		/// <summary>
		/// Same pattern for the BACnet address page: false with 0,0 when it is not assigned.
		/// </summary>
		public bool GetBACnetAddressCell(out int row, out int column)
		{
			bool result = false;
			row = 0;
			column = 0;
			if (BACnetAddress != null)
			{
				row = BACnetAddress.Row;
				column = BACnetAddress.Column;
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Same pattern for the BACnetDIN page.
		/// </summary>
		public bool GetBACnetDINCell(out int row, out int column)
		{
			bool result = false;
			row = 0;
			column = 0;
			if (BACnetDIN != null)
			{
				row = BACnetDIN.Row;
				column = BACnetDIN.Column;
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Reads N2BusAddress; false with 0,0 when it is not set.
		/// </summary>
		public bool GetN2OpenAddressCell(out int row, out int column)
		{
			bool result = false;
			row = 0;
			column = 0;
			if (N2BusAddress != null)
			{
				row = N2BusAddress.Row;
				column = N2BusAddress.Column;
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Same pattern for the Modbus address page.
		/// </summary>
		public bool GetModbusAddressCell(out int row, out int column)
		{
			bool result = false;
			row = 0;
			column = 0;
			if (ModbusAddress != null)
			{
				row = ModbusAddress.Row;
				column = ModbusAddress.Column;
				result = true;
			}
			return result;
		}
	}
}
