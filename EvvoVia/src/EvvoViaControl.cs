/*
 * Runs a plugin panel that reads and sets up a meter over the static MBus link. The host calls
 * Initialize with the connection settings and then connect; Init enables the panel only after the
 * firmware cell, the data point mapping and the UserMode lock level all succeed, and then reads
 * the visible tab. Page controls (PageBase) read and write their own values; this class clears
 * them, passes culture and lock-level changes down the whole control tree, and keeps an
 * already-read flag in each TabPage.Tag. Event log, data logger and export jobs run on the shared
 * Worker, whose BgWorkerEvent drives the status bar, page colours and the busy button's image
 * through the shared WorkerSender and BlockStatusBar fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PluginInterface;
using Dradatia.Utilities;
using EvvoVia.languages;
using EvvoVia.Properties;
using ZALRERA.MBus;
using System.IO;
using DorreLia;

namespace EvvoVia
{
	public partial class EvvoViaControl : PluginControl
	{
		#region Variables

		/// <summary>
		/// Job ids are passed to Worker.Run as int, and Worker_BgWorkerEvent casts e.ID back to
		/// choose the status text. In this file Worker.Run is started only with SET_LOCKLEVEL,
		/// READ_EVENTS, READ_LOGGER and GENERATE_ERROR_LOG; the page ids are only handled in the
		/// event handler.
		/// </summary>
		public enum JOB
		{
			PAGE_READ,
			PAGE_WRITE,
			SET_LOCKLEVEL,
			READ_EVENTS,
			READ_LOGGER,
			GENERATE_ERROR_LOG
		};

		/// <summary>
		/// Both fields are static but are assigned in the constructor, so creating another instance
		/// replaces the link and worker that an earlier instance uses.
		/// </summary>
		public static SelbeRia MBus;
		public static AMT_BgWorker Worker;
		/// <summary>
		/// This is the button that started the running job. Worker_BgWorkerEvent shows the cancel
		/// image on STARTED, and on any other event it restores the update image and clears this
		/// field.
		/// </summary>
		private Button WorkerSender;

		/// <summary>
		/// The Update* methods set this to true while they write their own summary to the status
		/// label, so that per-page worker events don't overwrite it.
		/// </summary>
		private bool BlockStatusBar;
		/// <summary>
		/// It mirrors the last SetEnabled call. tabControl_SelectedIndexChanged reads nothing while
		/// it is false.
		/// </summary>
		private bool Enabled;
		/// <summary>
		/// Init fills this from the cell at FIRMWARE_ROW/FIRMWARE_COL, and Clear resets it to
		/// empty.
		/// </summary>
		private String DeviceVersion;
		private const int FIRMWARE_ROW = 4;
		private const int FIRMWARE_COL = 6;

		// Version handling //
		private readonly String DataPointFile = Resources.ZALRERA;

		/// <summary>
		/// It is non-null only while DoGenErrorLog runs with a file path. While it is set, every
		/// appended export line is also written to it.
		/// </summary>
		private StreamWriter ExportFile;

		// PluginInterface //
		private int _comport;
		private int _baudrate;
		private int _address;
		private int _addressSec;
		private int _timeoutOffset;
		private string _version;
		private string _manufacturer;

		#endregion

		#region PluginControl Members

		/// <summary>
		/// The device name must be "COM" followed by a number: "COM7" gives port 7. Any text that
		/// is not an integer once "COM" is removed makes int.Parse throw before any other field is
		/// set.
		/// </summary>
		public override void Initialize(int intConnectionCategory, int intConnectionType, string strDeviceName, int intBaudRate, int intTimeoutOffset, int intPrimaryAddress, int intSecondaryAddress, string strVersionByte, string strManufacturer)
		{
			_comport = int.Parse(strDeviceName.Replace("COM", ""));
			_baudrate = intBaudRate;
			_address = intPrimaryAddress;
			_addressSec = intSecondaryAddress;
			_timeoutOffset = intTimeoutOffset;
			_version = strVersionByte;
			_manufacturer = strManufacturer;
			cultureChanged();
		}

		/// <summary>
		/// DeInit runs first, so its UserMode lock-level job is sent while the link is still open.
		/// </summary>
		public override void disconnect()
		{
			DeInit();
			MBus.Disconnect();
		}

		public override void connect()
		{
			// Init runs only when Connect returns true; otherwise the panel stays disabled from
			// the constructor or from the last DeInit.
			if (MBus.Connect(_comport, _baudrate, _address, _timeoutOffset))
				Init();
		}

		#endregion

		#region Utilities

		public static String T(String strIdentification)
		{
			return ResourceFormatter.CreateInstance().getString(strIdentification);
		}

		public static void setText(Control ctrl, String textId)
		{
			ctrl.Text = T(textId);
		}

		/// <summary>
		/// The host gets the old address pair first and the new pair second, so _address is updated
		/// only after the call.
		/// </summary>
		private void setMbusPrimAddress(int address)
		{
			Host.MeterChanged(_address, _addressSec, _manufacturer, _version, address, _addressSec, _manufacturer, _version);
			_address = address;
		}

		private void setMbusSecAddress(int addressSec)
		{
			Host.MeterChanged(_address, _addressSec, _manufacturer, _version, _address, addressSec, _manufacturer, _version);
			_addressSec = addressSec;
		}

		public void Error(int code, String message)
		{
			Host.Error(code, message, this);
		}

		/// <summary>
		/// It localizes the tabs, groups, pages, radio buttons, some column headers and the
		/// tooltips by string id; the logger unit columns keep their designer headers. It ends by
		/// letting every nested page refresh its own texts.
		/// </summary>
		public override void cultureChanged()
		{
			setText(tabInfo, "TAB_INFO");
			setText(tabCommunication, "TAB_COMMUNICATION");
			setText(tabReading, "TAB_READING");
			setText(tabEventLogger, "TAB_EVENT_LOGGER");
			setText(tabLogger, "TAB_LOGGER");
			setText(tabErrorLog, "TAB_ERROR_LOG");

			setText(gbInfoSensor, "GROUP_SENSOR");
			setText(gbInfoDisplay, "GROUP_DISPLAY");
			setText(gbMbus, "GROUP_MBUS");
			setText(gbWireless, "GROUP_WMBUS");
			setText(gbCounters, "GROUP_COUNTERS");
			setText(gbInstant, "GROUP_INSTANT");

			setText(pageBaudrate, "PG_BAUDRATE");
			setText(pageDateTimeNow, "PG_DATE_TIME");
			setText(pageDeltaT, "PG_DELTA_T");
			setText(pageDeltaTMin, "PG_DELTA_T_MIN");
			setText(pageDeviceName, "PG_DEVICE_NAME");
			setText(pageDispId, "PG_DISPLAY_ID");
			setText(pageDispFW, "PG_DISPLAY_FW");
			setText(pageDN, "PG_DN");
			setText(pageEnergy, "PG_ENERGY");
			setText(pageEnergyNeg, "PG_ENERGY_NEG");
			setText(pageFlow, "PG_FLOW");
			setText(pageFW, "PG_FW");
			setText(pageHW, "PG_HW");
			setText(pageMbusPrim, "PG_MBUS_PRIM");
			setText(pageMbusSec, "PG_MBUS_SEC");
			setText(pagePower, "PG_POWER");
			setText(pageRuntime, "PG_RUNTIME");
			setText(pageRuntimeError, "PG_RUNTIME_ERROR");
			setText(pageSerialNumber, "PG_SERIAL_NUMBER");
			setText(pageStatus, "PG_STATUS");
			setText(pageTcold, "PG_T_COLD");
			setText(pageThot, "PG_T_HOT");
			setText(pageVolume, "PG_VOLUME");
			setText(pageWirelessExtraDP, "PG_WIRELESS_EXTRA_DP");
			setText(pageWirelessInterval, "PG_WIRELESS_INTERVAL");
			setText(pageWirelessStrength, "PG_WIRELESS_STRENGTH");

			setText(rbHourly, "HOURLY");
			setText(rbDaily, "DAILY");
			setText(rbMonthly, "MONTHLY");
			ColEventDateTime.HeaderText = T("DATE_TIME");
			ColEvent.HeaderText = T("EVENT");
			ColLoggerDateTime.HeaderText = T("DATE_TIME");

			btnSetPrimAddr.ToolTipText = T("TT_SET_MBUS_PRIM");
			btnSetService.ToolTipText = T("TT_SET_SERVICE");
			btnExport.ToolTipText = T("TT_EXPORT");
			toolTip.SetToolTip(btnUpdateCounters, T("TT_REFRESH"));
			toolTip.SetToolTip(btnUpdateEventLogger, T("TT_REFRESH"));
			toolTip.SetToolTip(btnUpdateInstant, T("TT_REFRESH"));
			toolTip.SetToolTip(btnUpdateLogger, T("TT_REFRESH"));
			toolTip.SetToolTip(btnGenErrorLog, T("TT_REFRESH"));
			toolTip.SetToolTip(btnCpyErrorLog, T("TT_COPY"));
			toolTip.SetToolTip(btnCpyEventLogger, T("TT_COPY"));
			toolTip.SetToolTip(btnCpyLogger, T("TT_COPY"));

			CultureChangePages(this);
		}

		/// <summary>
		/// It walks the whole control tree recursively, not just direct children. Each page is
		/// called through Invoke when the call comes from a non-UI thread.
		/// </summary>
		private void CultureChangePages(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is PageBase)
				{
					if (c.InvokeRequired)
						c.Invoke(new MethodInvoker(() => { ((PageBase)c).cultureChanged(); }));
					else
						((PageBase)c).cultureChanged();
				}
				CultureChangePages(c);
			}
		}

		#endregion

		#region CustomUtilities

		/// <summary>
		/// The device name box is limited to 8 characters. The panel starts disabled and empty, and
		/// only Init, reached through connect, enables it.
		/// </summary>
		public EvvoViaControl()
		{
			InitializeComponent();
			((TextBox)pageDeviceName.MainControl).MaxLength = 8;
			MBus = new SelbeRia();
			Worker = new AMT_BgWorker();
			Worker.BgWorkerEvent += new EventHandler<AMT_BgWorker.BgWorkerEventArgs>(Worker_BgWorkerEvent);
			SetEnabled(false);
			BlockStatusBar = false;
			Clear();
		}

		new private void Init()
		{
			Clear();
			// Init goes on only if the firmware cell can be read and the data point mapping loads.
			// After that the device is set to UserMode, and only if that succeeds are the
			// controls enabled and the visible tab read. If any step fails, the panel stays
			// disabled.
			if (MBus.Matrix.GetValue(FIRMWARE_ROW, FIRMWARE_COL, out DeviceVersion) && MBus.Matrix.GetMappingFromString(DataPointFile))
				if (Worker.Run((int)JOB.SET_LOCKLEVEL, DoSetLocklevel, true, llLockLevel.UserMode))
				{
					SetEnabled(true);
					// Passing nulls reads the tab in view right away; its Tag was reset to false
					// by Clear, so the read is not skipped.
					tabControl_SelectedIndexChanged(null, null);
				}
		}

		private void DeInit()
		{
			// The result of the job is not checked, so the panel is disabled and the status
			// cleared whether or not UserMode was set.
			Worker.Run((int)JOB.SET_LOCKLEVEL, DoSetLocklevel, true, llLockLevel.UserMode);
			SetEnabled(false);
			toolStripStatusLabel.Text = "";
		}

		private void Clear()
		{
			// With full set to true, each page gets a full clear. Setting every tab's Tag to false
			// marks all tabs unread, so the next selection of a tab reads it again.
			ClearPages(this, true);
			foreach (TabPage p in tabControl.TabPages)
				p.Tag = false;
			tableEventLogger.Rows.Clear();
			tableLogger.Rows.Clear();
			tbExportLog.Clear();
			btnSetService.Checked = false;
			DeviceVersion = "";
		}

		/// <summary>
		/// The Update* methods call this with full set to false on a single group box, so only that
		/// group's pages are reset before they are read again.
		/// </summary>
		private void ClearPages(Control parent, bool full = false)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is PageBase)
				{
					if (c.InvokeRequired)
						c.Invoke(new MethodInvoker(() => { ((PageBase)c).Clear(full); }));
					else
						((PageBase)c).Clear(full);
				}
				ClearPages(c, full);
			}
		}

		/// <summary>
		/// DoSetLocklevel calls this and may run on the worker thread, which is why each page call
		/// is marshalled with Invoke when needed.
		/// </summary>
		private void UpdateLockStatus(Control parent, llLockLevel locklevel)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is PageBase)
				{
					if (c.InvokeRequired)
						c.Invoke(new MethodInvoker(() => { ((PageBase)c).UpdateLockStatus(locklevel); }));
					else
						((PageBase)c).UpdateLockStatus(locklevel);
				}
				UpdateLockStatus(c, locklevel);
			}
		}

		/// <summary>
		/// The tab pages, grids and logger radio buttons stay enabled. Only the toolbar, the group
		/// boxes and the tab buttons follow the flag.
		/// </summary>
		private void SetEnabled(bool enabled)
		{
			Enabled = enabled;
			uiToolStrip.Enabled = enabled;
			gbInfoSensor.Enabled = enabled;
			gbInfoDisplay.Enabled = enabled;
			gbMbus.Enabled = enabled;
			gbWireless.Enabled = enabled;
			gbCounters.Enabled = enabled;
			gbInstant.Enabled = enabled;
			btnUpdateEventLogger.Enabled = enabled;
			btnUpdateLogger.Enabled = enabled;
			btnGenErrorLog.Enabled = enabled;
			btnCpyLogger.Enabled = enabled;
			btnCpyEventLogger.Enabled = enabled;
			btnCpyErrorLog.Enabled = enabled;
		}

		/// <summary>
		/// The first switch builds a prefix from the job and the second appends the outcome. For
		/// example, READ_EVENTS with FAILED gives the ACT_READ_EVENTS text, then ": ", then the
		/// FAILED text; STARTED leaves only the prefix. Any exception in the body is swallowed.
		/// </summary>
		private void Worker_BgWorkerEvent(object sender, AMT_BgWorker.BgWorkerEventArgs e)
		{
			try
			{
				if (!BlockStatusBar)
				{
					switch ((JOB)e.ID)
					{
						case JOB.PAGE_READ:
							toolStripStatusLabel.Text = T("ACT_READ_PAGE") + " \"" + ((PageBase)e.Arg).Text + "\": ";
							break;

						case JOB.PAGE_WRITE:
							toolStripStatusLabel.Text = T("ACT_WRITE_PAGE") + " \"" + ((PageBase)e.Arg).Text + "\": ";
							break;

						case JOB.SET_LOCKLEVEL:
							toolStripStatusLabel.Text = T("ACT_SET_LEVEL") + " \"" + e.Arg?.ToString() + "\": ";
							break;

						case JOB.READ_EVENTS:
							toolStripStatusLabel.Text = T("ACT_READ_EVENTS") + ": ";
							break;

						case JOB.READ_LOGGER:
							toolStripStatusLabel.Text = T("ACT_READ_LOGGER") + ": ";
							break;

						case JOB.GENERATE_ERROR_LOG:
							toolStripStatusLabel.Text = T("ACT_GEN_LOG") + ": ";
							break;

						default:
							toolStripStatusLabel.Text = "";
							break;
					}
					switch (e.Event)
					{
						case AMT_BgWorker.BgWorkerEventArgs.EventEnum.STARTED:
							break;

						case AMT_BgWorker.BgWorkerEventArgs.EventEnum.SUCCESS:
							toolStripStatusLabel.Text += T("SUCCESSFUL");
							break;

						case AMT_BgWorker.BgWorkerEventArgs.EventEnum.FAILED:
							toolStripStatusLabel.Text += T("FAILED");
							break;

						case AMT_BgWorker.BgWorkerEventArgs.EventEnum.ERROR:
							toolStripStatusLabel.Text += T("ERROR");
							break;

						case AMT_BgWorker.BgWorkerEventArgs.EventEnum.CANCELED:
							toolStripStatusLabel.Text += T("CANCELED");
							break;

						default:
							break;
					}
				}

				// For page jobs, the page's main control turns red on FAILED and goes back to the
				// window colour on every other event, including STARTED.
				if (e.ID == (int)JOB.PAGE_READ || e.ID == (int)JOB.PAGE_WRITE)
				{
					PageBase page = e.Arg as PageBase;
					if (page.MainControl != null)
					{
						if (e.Event == AMT_BgWorker.BgWorkerEventArgs.EventEnum.FAILED)
							page.MainControl.BackColor = Color.Red;
						else
							page.MainControl.BackColor = SystemColors.Window;
					}
				}

				if (WorkerSender != null)
				{
					if (e.Event == AMT_BgWorker.BgWorkerEventArgs.EventEnum.STARTED)
						WorkerSender.Image = Resources.cancel;
					else
					{
						WorkerSender.Image = Resources.update;
						WorkerSender = null;
					}
				}

			}
			catch
			{ }
		}

		/// <summary>
		/// Each Read is combined with &amp;=, so the remaining pages are still read after a
		/// failure, and ok stays true only if every read succeeded. The status label gets one
		/// summary instead of a message per page.
		/// </summary>
		private bool UpdateInfo()
		{
			bool ok = true;
			BlockStatusBar = true;
			toolStripStatusLabel.Text = T("UPD_INFO") + ": ";
			ClearPages(gbInfoSensor, false);
			ClearPages(gbInfoDisplay, false);

			ok &= pageSerialNumber.Read();
			ok &= pageDeviceName.Read();
			ok &= pageDN.Read();
			ok &= pageFW.Read();
			ok &= pageHW.Read();
			ok &= pageDeltaTMin.Read();
			ok &= pageStatus.Read();
			ok &= pageDispId.Read();
			ok &= pageDispFW.Read();
			ok &= pageDateTimeNow.Read();

			toolStripStatusLabel.Text += T(ok ? "SUCCESSFUL" : "FAILED");
			BlockStatusBar = false;

			return ok;
		}

		/// <summary>
		/// It follows the same pattern as UpdateInfo for the M-Bus and wireless groups: it clears
		/// them, reads every page, and writes one summary line.
		/// </summary>
		private bool UpdateCommunication()
		{
			bool ok = true;
			BlockStatusBar = true;
			toolStripStatusLabel.Text = T("UPD_COM") + ": ";
			ClearPages(gbMbus, false);
			ClearPages(gbWireless, false);

			ok &= pageMbusPrim.Read();
			ok &= pageMbusSec.Read();
			ok &= pageBaudrate.Read();
			ok &= pageWirelessStrength.Read();
			ok &= pageWirelessInterval.Read();
			ok &= pageWirelessExtraDP.Read();

			toolStripStatusLabel.Text += T(ok ? "SUCCESSFUL" : "FAILED");
			BlockStatusBar = false;

			return ok;
		}

		/// <summary>
		/// The overflow results count toward ok just like the reads, so a failed AddOverflow also
		/// marks the whole update as failed.
		/// </summary>
		private bool UpdateCounters()
		{
			bool ok = true;
			BlockStatusBar = true;
			toolStripStatusLabel.Text = T("UPD_COUNTERS") + ": ";
			ClearPages(gbCounters, false);

			ok &= pageEnergy.Read();
			ok &= pageEnergy.AddOverflow("Energy Ovfl");
			ok &= pageEnergyNeg.Read();
			ok &= pageEnergyNeg.AddOverflow("Neg E Ovfl");
			ok &= pageVolume.Read();
			ok &= pageVolume.AddOverflow("Volume Ovfl");
			ok &= pageRuntime.Read();
			ok &= pageRuntimeError.Read();

			toolStripStatusLabel.Text += T(ok ? "SUCCESSFUL" : "FAILED");
			BlockStatusBar = false;

			return ok;
		}

		/// <summary>
		/// It reads the five instant-value pages of gbInstant with the same clear, read-all and
		/// summarize pattern.
		/// </summary>
		private bool UpdateInstant()
		{
			bool ok = true;
			BlockStatusBar = true;
			toolStripStatusLabel.Text = T("UPD_INSTANT") + ": ";
			ClearPages(gbInstant, false);

			ok &= pageFlow.Read();
			ok &= pageTcold.Read();
			ok &= pageThot.Read();
			ok &= pageDeltaT.Read();
			ok &= pagePower.Read();

			toolStripStatusLabel.Text += T(ok ? "SUCCESSFUL" : "FAILED");
			BlockStatusBar = false;

			return ok;
		}

		#endregion

		#region ClickHandling

		private void btnUpdateCounters_Click(object sender, EventArgs e)
		{
			UpdateCounters();
		}

		private void btnUpdateInstant_Click(object sender, EventArgs e)
		{
			UpdateInstant();
		}

		/// <summary>
		/// Tabs 0 to 2 are read only the first time they are selected while the panel is enabled.
		/// Tag becomes true only if all their reads succeed; if UpdateInstant fails on tab 2, for
		/// example, both groups are read again the next time the tab is selected. For tabs 3 to 5,
		/// ok stays true, so they are just flagged as read.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Enabled && !(bool)tabControl.SelectedTab.Tag)
			{
				bool ok = true;
				switch (tabControl.SelectedIndex)
				{
					case 0:
						ok &= UpdateInfo();
						break;

					case 1:
						ok &= UpdateCommunication();
						break;

					case 2:
						ok &= UpdateCounters();
						ok &= UpdateInstant();
						break;
				}
				if (ok) tabControl.SelectedTab.Tag = true;
			}
		}

		/// <summary>
		/// This is the worker body for the event log. e.Result stays false if the event data cannot
		/// be selected; otherwise the grid is cleared on the UI thread and rows are added as they
		/// are read.
		/// </summary>
		private void DoReadEvents(object sender, DoWorkEventArgs e)
		{
			int MbusCode;
			string[,] data = new string[1, 1];
			e.Result = false;

			if (!MBus.dataSelectEvent())
				return;
			if (tableEventLogger.InvokeRequired)
				tableEventLogger.Invoke(new MethodInvoker(() => { tableEventLogger.Rows.Clear(); }));
			else
				tableEventLogger.Rows.Clear();
			// By default it reads indexes 3001 to 4662. A numeric argument n reads 3001 to 3000+n
			// instead; btnUpdateEventLogger_Click passes no argument.
			int max = 4663;
			if (e.Argument != null)
				max = 3001 + (int)e.Argument;
			for (int i = 3001; i < max; i++)
			{
				// A record is used only when selection and REQ_UD2 succeed, the result holds 6
				// cells and cell [1,0] parses as an int; otherwise the index is skipped and
				// reading goes on. Cell [2,0] becomes the date-time column.
				if (MBus.selectData(i) && MBus.REQ_UD2(out data) && data.Length == 6 && int.TryParse(data[1, 0], out MbusCode))
				{
					// Event code 0 ends the log, so no later index is requested.
					if (MbusCode == 0) break;
					string eventName = MbusCode.ToString();
					// Codes at or above LoggerEvent.NMB_OF_EVENTS have no name and are shown as the number.
					if (MbusCode < (int)SelbeRia.LoggerEvent.NMB_OF_EVENTS)
						eventName = ((SelbeRia.LoggerEvent)MbusCode).ToString();
					DataGridViewRow row = new DataGridViewRow();
					DataGridViewCellStyle style = new DataGridViewCellStyle();
					// Rows are coloured by event group; codes not listed here keep the default
					// style.
					switch ((SelbeRia.LoggerEvent)MbusCode)
					{
						case SelbeRia.LoggerEvent.RUNTIME_RUNNING:
						case SelbeRia.LoggerEvent.RUNTIME_STOPPED:
						case SelbeRia.LoggerEvent.ALL_ERROR_START:
						case SelbeRia.LoggerEvent.RUNTIME_ERROR_START:
							style.BackColor = Color.OrangeRed;
							break;

						case SelbeRia.LoggerEvent.TIME_ACTUALIZED:
						case SelbeRia.LoggerEvent.TIME_CHANGE:
						case SelbeRia.LoggerEvent.FW_UPDATE:
							style.BackColor = Color.LightGreen;
							break;

						case SelbeRia.LoggerEvent.ALL_ERROR_STOP:
						case SelbeRia.LoggerEvent.RUNTIME_ERROR_STOP:
							style.BackColor = Color.Gold;
							break;
					}
					row.DefaultCellStyle = style;
					row.CreateCells(tableEventLogger, data[2, 0], eventName);
					if (tableEventLogger.InvokeRequired)
						tableEventLogger.Invoke(new MethodInvoker(() => { tableEventLogger.Rows.Add(row); }));
					else
						tableEventLogger.Rows.Add(row);
				}
				// Cancellation is checked after each index. Rows read so far stay in the grid, and
				// e.Result still becomes true.
				if ((sender as System.ComponentModel.BackgroundWorker).CancellationPending)
				{
					e.Cancel = true;
					break;
				}
			}
			e.Result = true;
		}

		/// <summary>
		/// The argument is a LoggerType that picks a half-open index range; DAILY, for example,
		/// reads 1001 through 1600. A type not listed leaves start and end at 0, so no record is
		/// read and the result is still true.
		/// </summary>
		private void DoReadLoggers(object sender, DoWorkEventArgs e)
		{
			int start = 0;
			int end = 0;
			string[,] data = new string[1, 1];
			e.Result = false;

			if (!MBus.dataSelectLogger())
				return;
			if (tableLogger.InvokeRequired)
				tableLogger.Invoke(new MethodInvoker(() => { tableLogger.Rows.Clear(); }));
			else
				tableLogger.Rows.Clear();

			switch ((SelbeRia.LoggerType)e.Argument)
			{
				case SelbeRia.LoggerType.HOURLY:
					start = 1;
					end = 294;
					break;

				case SelbeRia.LoggerType.DAILY:
					start = 1001;
					end = 1601;
					break;

				case SelbeRia.LoggerType.MONTHLY:
					start = 2001;
					end = 2191;
					break;
			}

			for (int i = start; i < end; i++)
			{
				// A record needs 20 cells. The cells are reordered to match the grid columns, with
				// [9,0] as the date-time first, and [4,0] to [8,0] are parsed with the current
				// culture and given fixed decimals; for example, "12.3456" in [4,0] becomes
				// "12.346".
				if (MBus.selectData(i) && MBus.REQ_UD2(out data) && data.Length == 20)
				{
					// The first record whose date-time cell equals this fixed string ends the
					// read.
					if (data[9, 0] == "01.01.2000 00:00") break;

					string[] row = new string[]{
						data[9, 0],
						data[2, 0],
						data[3, 0],
						data[1, 0],
						Double.Parse(data[4, 0]).ToString("0.000"),
						Double.Parse(data[5, 0]).ToString("0.0"),
						Double.Parse(data[6, 0]).ToString("0.00"),
						Double.Parse(data[7, 0]).ToString("0.00"),
						Double.Parse(data[8, 0]).ToString("0.00")
					};

					if (tableLogger.InvokeRequired)
						tableLogger.Invoke(new MethodInvoker(() => { tableLogger.Rows.Add(row); }));
					else
						tableLogger.Rows.Add(row);
				}
				if ((sender as System.ComponentModel.BackgroundWorker).CancellationPending)
				{
					e.Cancel = true;
					break;
				}
			}
			e.Result = true;
		}

		private void btnUpdateEventLogger_Click(object sender, EventArgs e)
		{
			// Setting WorkerSender lets the event handler show the cancel image on this button
			// while the job runs.
			WorkerSender = sender as Button;
			Worker.Run((int)JOB.READ_EVENTS, DoReadEvents);
		}

		private void btnUpdateLogger_Click(object sender, EventArgs e)
        {
            WorkerSender = sender as Button;
            // Hourly is used when neither Daily nor Monthly is checked.
            SelbeRia.LoggerType type = SelbeRia.LoggerType.HOURLY;
            if (rbDaily.Checked) type = SelbeRia.LoggerType.DAILY;
            else if (rbMonthly.Checked) type = SelbeRia.LoggerType.MONTHLY;
            Worker.Run((int)JOB.READ_LOGGER, DoReadLoggers, false, type);
        }

        /// <summary>
        /// It selects every row and copies the grid's clipboard content. Any exception is
        /// swallowed, so the status text changes only when the copy succeeds.
        /// </summary>
        private void btnCpyLogger_Click(object sender, EventArgs e)
        {
            try
            {
                tableLogger.Focus();
                tableLogger.SelectAll();
                Clipboard.SetDataObject(tableLogger.GetClipboardContent());
                toolStripStatusLabel.Text = T("ACT_COPY");
            }
            catch { }
        }

        private void btnCpyEventLogger_Click(object sender, EventArgs e)
        {
            try
            {
                tableEventLogger.Focus();
                tableEventLogger.SelectAll();
                Clipboard.SetDataObject(tableEventLogger.GetClipboardContent());
                toolStripStatusLabel.Text = T("ACT_COPY");
            }
            catch { }
        }

        /// <summary>
        /// When the page reports a write, the new value is applied to MBus and sent to the host
        /// only if it parses as an int and MBus.Address is not currently 254.
        /// </summary>
        private void pageMbusPrim_WriteEvent(object sender, EventArgs e)
        {
            int address;
            if (int.TryParse(pageMbusPrim.Value, out address) && MBus.Address != 254)
            {
                MBus.Address = address;
                setMbusPrimAddress(address);
            }
        }

        /// <summary>
        /// The secondary address goes only to the host and _addressSec; the MBus object is not
        /// changed here.
        /// </summary>
        private void pageMbusSec_WriteEvent(object sender, EventArgs e)
        {
            int address;
            if (int.TryParse(pageMbusSec.Value, out address))
                setMbusSecAddress(address);
        }

        /// <summary>
        /// It opens an edit dialog positioned from this control's size and screen location. On OK,
        /// the entered text is clamped by CheckPrimaryAddress, stored in pageMbusPrim, and written
        /// through the page.
        /// </summary>
        private void btnSetPrimAddr_Click(object sender, EventArgs e)
        {
            EditValue writeForm = new EditValue(pageMbusPrim.Text);
            Point location = PointToScreen(Location);
            writeForm.SetDesktopLocation(location.X + (Width / 2) - (writeForm.Width / 2), location.Y + (Height / 2) - (writeForm.Height / 2));
            writeForm.btnCancel.Text = T("CANCEL");
            writeForm.btnParametrise.Text = T("PARAMETRIZE");

            writeForm.tbxNewValue.Text = pageMbusPrim.Value;
            writeForm.lblLimits.Text = "0 - 250";
            if (writeForm.ShowDialog() == DialogResult.OK)
            {
                pageMbusPrim.Value = CheckPrimaryAddress(writeForm.tbxNewValue.Text).ToString();
                pageMbusPrim.Write();
            }
        }

        /// <summary>
        /// It removes every non-digit character, treats an empty result as 0, and returns 250 for
        /// anything above 250 or too long to parse as ulong. Examples: "2a7" gives 27, "300" gives
        /// 250, "" gives 0, and a 25-digit string gives 250.
        /// </summary>
        private byte CheckPrimaryAddress(string value)
        {
            byte retVal = 0;
            try
            {
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] < '0' || value[i] > '9')
                    {
                        value = value.Remove(i, 1);
                        i--;
                    }
                }
                if (value.Length == 0)
                    value = "0";
                ulong number;
                if (!ulong.TryParse(value, out number) || number > 250)
                    number = 250;
                retVal = (byte)number;
            }
            catch { }
            return retVal;
        }

        /// <summary>
        /// On success, every page gets the new lock level and the service button gets the
        /// ServiceDis image for UserMode or the Service image for any other level. On failure,
        /// pages and image are left as they were.
        /// </summary>
        private void DoSetLocklevel(object sender, DoWorkEventArgs e)
        {
            bool result = MBus.Matrix.SetLocklevel((llLockLevel)e.Argument);
            if (e != null)
            {
                if (sender != null && (sender as System.ComponentModel.BackgroundWorker).CancellationPending)
                    e.Cancel = true;
                e.Result = result;
            }

            if (result)
            {
                UpdateLockStatus(this, (llLockLevel)e.Argument);
                if ((llLockLevel)e.Argument == llLockLevel.UserMode)
                    btnSetService.Image = Resources.ServiceDis;
                else
                    btnSetService.Image = Resources.Service;
            }
        }

        private void btnSetService_Click(object sender, EventArgs e)
        {
            // The checked state is toggled first and decides the requested level: checked asks for
            // ServiceMode, unchecked for UserMode.
            btnSetService.Checked = !btnSetService.Checked;
            Worker.Run((int)JOB.SET_LOCKLEVEL, DoSetLocklevel, false, btnSetService.Checked ? llLockLevel.ServiceMode : llLockLevel.UserMode);
        }

        /// <summary>
        /// It appends the text, moves the caret to the end so the box scrolls, and writes the same
        /// text to ExportFile while that is open.
        /// </summary>
        private void AppendExportLogTextImpl(string text)
        {
            tbExportLog.AppendText(text);
            tbExportLog.SelectionStart = tbExportLog.Text.Length;
            tbExportLog.ScrollToCaret();
            if (ExportFile != null)
                ExportFile.Write(text);
        }

        /// <summary>
        /// DoGenErrorLog calls this from the worker thread, so the append is marshalled to the UI
        /// thread when required.
        /// </summary>
        private void AppendExportLogText(string text)
        {
            if (tbExportLog.InvokeRequired)
                tbExportLog.Invoke(new MethodInvoker(() => { AppendExportLogTextImpl(text); }));
            else
                AppendExportLogTextImpl(text);
        }

        /// <summary>
        /// The argument is the ExportData from the dialog. Up to three sections are written in
        /// order, device values, event log and data log, each only if its option is set and nothing
        /// was cancelled before it. A given file is opened in append mode.
        /// </summary>
        private void DoGenErrorLog(object sender, DoWorkEventArgs e)
        {
            ExportData args = e.Argument as ExportData;
            e.Result = false;

            if (tbExportLog.InvokeRequired)
                tbExportLog.Invoke(new MethodInvoker(() => { tbExportLog.Clear(); }));
            else
                tbExportLog.Clear();

            if (!string.IsNullOrWhiteSpace(args.ExportFile))
                ExportFile = new StreamWriter(args.ExportFile, true);
            else
                ExportFile = null;

            string value = default;
            if (args.ExportParameters)
            {
                AppendExportLogText("DEVICE" + Environment.NewLine);
                // Every mapping id whose value can be read becomes one "id, separator, value"
                // line; ids that cannot be read are left out.
                foreach (llPageMapping mapping in MBus.Matrix.Mapping)
                {
                    if (MBus.Matrix.GetValue(mapping.Id, out value))
                        AppendExportLogText(mapping.Id + args.Separator.ToString() + value + Environment.NewLine);
                    if ((sender as System.ComponentModel.BackgroundWorker).CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                }
                if (args.ExportEvent && !e.Cancel)
                    AppendExportLogText(Environment.NewLine);
            }

            if (args.ExportEvent && !e.Cancel)
            {
                AppendExportLogText("EVENT LOG:" + Environment.NewLine);
                int MbusCode;
                string[,] data = new string[1, 1];

                // If the event data cannot be selected, the file is closed and the method returns
                // with Result false; any sections already written stay in the box and the file.
                if (!MBus.dataSelectEvent())
                {
                    if (ExportFile != null) { ExportFile.Close(); ExportFile = null; }
                    return;
                }

                // It uses the same index range and stop rules as DoReadEvents without an argument,
                // but writes text lines instead of coloured grid rows.
                for (int i = 3001; i < 4663; i++)
                {
                    if (MBus.selectData(i) && MBus.REQ_UD2(out data) && data.Length == 6 && int.TryParse(data[1, 0], out MbusCode))
                    {
                        if (MbusCode == 0) break;
                        string eventName = MbusCode.ToString();
                        if (MbusCode < (int)SelbeRia.LoggerEvent.NMB_OF_EVENTS)
                            eventName = ((SelbeRia.LoggerEvent)MbusCode).ToString();

                        AppendExportLogText(data[2, 0] + args.Separator.ToString() + eventName + Environment.NewLine);

                    }
                    if ((sender as System.ComponentModel.BackgroundWorker).CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                }
            }

            // A negative ExportDataLogger skips this section; any other value is compared against
            // the LoggerType values to pick the index range.
            if (args.ExportDataLogger >= 0 && !e.Cancel)
            {
                AppendExportLogText("DATA LOG:" + Environment.NewLine);
                int start = 0;
                int end = 0;
                string[,] data = new string[1, 1];

                if (!MBus.dataSelectLogger())
                {
                    if (ExportFile != null) { ExportFile.Close(); ExportFile = null; }
                    return;
                }

                switch(args.ExportDataLogger)
                {
                    case (int)SelbeRia.LoggerType.HOURLY:
                        start = 1;
                        end = 294;
                        break;

                    case (int)SelbeRia.LoggerType.DAILY:
                        start = 1001;
                        end = 1601;
                        break;

                    case (int)SelbeRia.LoggerType.MONTHLY:
                        start = 2001;
                        end = 2191;
                        break;
                }

                // The header line is taken from the Logger grid columns, so the columns match that
                // tab. A separator follows every field, including the last one on a line.
                foreach (DataGridViewColumn column in tableLogger.Columns)
                    AppendExportLogText(column.HeaderText + args.Separator.ToString());
                AppendExportLogText(Environment.NewLine);

                for (int i = start; i < end; i++)
                {
                    if (MBus.selectData(i) && MBus.REQ_UD2(out data) && data.Length == 20)
                    {
                        if (data[9, 0] == "01.01.2000 00:00") break;
                        string[] row = new string[]{
                            data[9, 0],
                            data[2, 0],
                            data[3, 0],
                            data[1, 0],
                            Double.Parse(data[4, 0]).ToString("0.000"),
                            Double.Parse(data[5, 0]).ToString("0.0"),
                            Double.Parse(data[6, 0]).ToString("0.00"),
                            Double.Parse(data[7, 0]).ToString("0.00"),
                            Double.Parse(data[8, 0]).ToString("0.00")
                        };

                        foreach (string s in row)
                            AppendExportLogText(s + args.Separator.ToString());
                        AppendExportLogText(Environment.NewLine);
                    }
                    if ((sender as System.ComponentModel.BackgroundWorker).CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                }
            }
            // A file was opened exactly when a path was given, so the same check decides whether
            // to close it.
            if (!string.IsNullOrWhiteSpace(args.ExportFile))
            {
                ExportFile.Close();
                ExportFile = null;
            }
            e.Result = true;
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // It switches to the ErrorLog tab and then runs that tab's generate button handler.
            tabControl.SelectedIndex = 5;
            btnGenErrorLog_Click(null, null);
        }

        private void btnGenErrorLog_Click(object sender = null, EventArgs e = null)
        {
            // While the worker is busy, Run is called with only the job id and method, and no
            // dialog is shown.
            if (Worker.IsBusy)
            {
                Worker.Run((int)JOB.GENERATE_ERROR_LOG, DoGenErrorLog);
                return;
            }

            // The serial number is read if empty so the suggested file name becomes
            // ZALRERA_<serial>.txt.
            if (pageSerialNumber.Value == "")
                pageSerialNumber.Read();
            ExportData args = new ExportData("ZALRERA_" + pageSerialNumber.Value + ".txt");
            if (args.ShowDialog() == DialogResult.OK)
            {
                // WorkerSender is set only when the dialog is accepted, so cancelling the dialog
                // leaves the button image unchanged.
                WorkerSender = btnGenErrorLog;
                Worker.Run((int)JOB.GENERATE_ERROR_LOG, DoGenErrorLog, false, args);
            }
        }

        /// <summary>
        /// It copies the box's whole text as plain text. Exceptions are swallowed, as in the grid
        /// copy handlers.
        /// </summary>
        private void btnCpyErrorLog_Click(object sender, EventArgs e)
        {
            try
            {
                tbExportLog.Focus();
                tbExportLog.SelectAll();
                Clipboard.SetText(tbExportLog.Text);
                toolStripStatusLabel.Text = T("ACT_COPY");
            }
            catch { }
        }

        #endregion
    }
}
