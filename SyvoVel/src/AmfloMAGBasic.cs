using Dongle;
using PluginInterface;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace SyvoVel
{
	/// <summary>
	/// Description of AmfloMAGBasic.
	/// </summary>
	public partial class AmfloMAGBasic : PluginControl, AmfloMAG_GUI
	{
		#region Class/Struct - WriteDataClass
		/// <summary>
		/// One pending write command. Format is a composite format string whose {0} receives the
		/// box text after Check pads or cuts it to Length characters.
		/// </summary>
		public class WriteDataClass
		{
			/// <summary>
			/// Name of parameter
			/// </summary>
			public string Name;

			/// <summary>
			/// Command format string
			/// </summary>
			public string Format;

			/// <summary>
			/// The GUI element that contains the parameter
			/// </summary>
			public Control Box;

			/// <summary>
			/// The length should be coded in the command
			/// </summary>
			public int Length;

			public WriteDataClass(string name, string format, Control box, int length)
			{
				Name	= name;
				Format	= format;
				Box		= box;
				Length	= length;
			}

			/// <summary>
			/// Length -1 makes Check return "", so Format must already hold the complete command.
			/// </summary>
			public WriteDataClass(string name, string format, Control box)
			{
				Name	= name;
				Format	= format;
				Box		= box;
				Length	= -1;
			}
		}
		#endregion Class/Struct - WriteDataClass

		#region Members
		public static string ServicePassword = ConfigurationManager.AppSettings["ServicePassword"];

		/// <summary>
		/// Looks up strings under "&lt;assembly name&gt;.Text" in this assembly, so each derived
		/// plugin assembly brings its own text table.
		/// </summary>
		private static ResourceManager s_ResourceManager = new ResourceManager(Assembly.GetExecutingAssembly().GetName().Name + ".Text", Assembly.GetExecutingAssembly());

		private string LastError { get; set; }

		private AmfloMAG Device { get; set; }

		private AppINI DongleInfo { get; set; }

		public delegate string GetTextResourceHandler(string text);
		public delegate void LoadDefaultPluginHandler(int intPrimaryAddress, int intSecondaryAddress, string strVersionByte, string strManufacturer);
		public delegate void PluginErrorHandler(int intErrorCode, string strErrorMessage);
		public delegate void ProgressBarUpdateHandler(int completed);
		public delegate void SetChartDataHandler(List<double> values);
		public delegate void SetModifiedHintHandler();
		public delegate bool UnlockHandler(bool checkDongle);
		public delegate void UpdateGUI_Handler();
		internal delegate void UpdateGUI_ParameterHandler(Dictionary<AmfloMAG.EnumParameter, object> data, string deviceName);
		public delegate void UpdateGUI_VersionHandler(string version);
		public delegate void UpdateHandler(AmfloMAG.EnumReadData subject);
		public delegate void UpdateLinearizationTableHandler();
		public delegate void UpdateParameterHandler();
		public delegate void UpdateVersionHandler();
		public delegate void WritingDoneHandler(int count);		
		#endregion Members
				
		public AmfloMAGBasic()
		{
			InitializeComponent();
			Initialize();
		}
				
		/// <summary>
		/// Init members, load resources
		/// </summary>
		void Initialize()
		{
			LastError = "";
			// Device must exist before cultureChanged, because UpdateGUI ends in SetModifiedHint,
			// which reads Device.ModeDetected.
			Device = new AmfloMAG(this);
			cultureChanged();
			
			uiLinearization.Visible = false;
			uiChart.Visible = false;
		}
		
		/// <summary>
		/// T - text or string (returns a resource string for a specific text id)
		/// Note: each derivation may have its own resources; basically derivations should be named as AmfloMAG"xx"
		/// </summary>
		/// <param name="id">id of text</param>
		/// <returns>culture (currently configured language) dependent string</returns>
		public static string T(string id)
		{
			string resource = "";
			
			try
			{
				// GetString returns null for an unknown id, so callers can receive null as well as
				// "" from a caught exception.
				resource = s_ResourceManager.GetString(id);
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.ToString(), "ControlVelnefenST - Text Ressource laden");
			}
			
			return resource;
		}	

		/// <summary>
		/// Display complete from device to plugin
		/// </summary>
		/// <param name="completed">number of steps</param>
		public void ProgressUpdate(int completed)
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new ProgressBarUpdateHandler(ProgressUpdate), new object[] { completed });
				return;
			}

			// setup
			if (uiProgressBar.Visible		= (0 <= completed))
			{
				// <= 100%
				if ((uiProgressBar.Minimum <= completed)
				&& (completed <= uiProgressBar.Maximum))
				{ 
					uiProgressBar.Value = completed; 
				}
			}
			else
			{
				// > 100%
				uiProgressBar.Maximum = -completed;
			}
		}
		
		/// <summary>
		/// Display data in chart
		/// </summary>
		/// <param name="values">x and y values</param>
		public void SetChartData(List<double> values)
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new SetChartDataHandler(SetChartData), new object[] { values });
				return;
			}

			// The toggle stays disabled after the chart starts until the first data arrive here.
			uiFlowChart_Toggle.Enabled = true;
			
			foreach (double peak in values)
			{
				// Points are only appended. The series is cleared when the chart view is switched
				// on.
				uiChart.Series[0].Points.AddY(peak);
			}
		}

		/// <summary>
		/// access to plugin dependent text resources
		/// (called from DLL - thread problem)
		/// </summary>
		/// <param name="text">string or text id of derivation</param>
		/// <returns>localized (via culture info) of string passt to method</returns>
		public string GetTextResource(string text) 
		{
			if (InvokeRequired) 
			{
				// Off the UI thread the localized text is fetched through Invoke and returned
				// below. On the UI thread T is called directly.
				text = (string)Invoke(new GetTextResourceHandler(GetTextResource), new object[] { text });
			}
			else
			{
				return T(text);
			}
			
			return text;
		}

		/// <summary>
		/// ermöglicht den zugriff auf die plugin host methode error
		/// (called from DLL - thread problem)
		/// </summary>
		/// <param name="intErrorCode">error code according to definition</param>
		/// <param name="strErrorMessage">error message</param>
		public void PluginError(int intErrorCode, string strErrorMessage) 
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new PluginErrorHandler(PluginError), new object[] { intErrorCode, strErrorMessage });
				return;
			}

			// error handling
			if (Host != null)
			{
				Host.Error(intErrorCode, strErrorMessage, this);
			}
		}
		
		/// <summary>
		/// defines default plugin derivation
		/// (called from DLL - thread problem)
		/// </summary>
		/// <param name="intPrimaryAddress">Primary address according to rotogerate </param>
		/// <param name="intSecondaryAddress">Secundary address according to rotogerate </param>
		/// <param name="strVersionByte">Version byte according to rotogerate </param>
		/// <param name="strManufacturer">Manufacturer according to rotogerate </param>
		public void LoadDefaultPlugin(int intPrimaryAddress, int intSecondaryAddress, string strVersionByte, string strManufacturer) 
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new LoadDefaultPluginHandler(LoadDefaultPlugin), new object[] { intPrimaryAddress, intSecondaryAddress, strVersionByte, strManufacturer });
				return;
			}

			// user setting
			if (Host != null)
			{
				Host.LoadDefaultPlugin(intPrimaryAddress, intSecondaryAddress, strVersionByte, strManufacturer);
			}
		}
		
		/// <summary>
		/// Show the device version.
		/// </summary>
		public void UpdateVersion()
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new UpdateVersionHandler(UpdateVersion));
				return;
			}

			UpdateGUI_Version(Device.Version);
		}
		
		/// <summary>
		/// Show the device parameters.
		/// </summary>
		public void UpdateParameter()
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new UpdateParameterHandler(UpdateParameter));
				return;
			}

			Dictionary<AmfloMAG.EnumParameter, object> data = new Dictionary<AmfloMAG.EnumParameter, object>();
			
			data.Add(AmfloMAG.EnumParameter.SerialNumber, Device.SerialNumber);
			data.Add(AmfloMAG.EnumParameter.DN, Device.DN);
			data.Add(AmfloMAG.EnumParameter.Gain, 	Device.Gain);
			data.Add(AmfloMAG.EnumParameter.Offset,	Device.Offset);
			data.Add(AmfloMAG.EnumParameter.PulseValue, Device.PulseValue);
			data.Add(AmfloMAG.EnumParameter.Cutoff,	Device.Cutoff);
			// Version is sent here as well, so uiVersion is filled both by this path and by
			// UpdateVersion.
			data.Add(AmfloMAG.EnumParameter.Version,	Device.Version);
			data.Add(AmfloMAG.EnumParameter.FredsMagicNumber,	Device.FredsMagicNumber);
			data.Add(AmfloMAG.EnumParameter.Filter,	Device.Filter);
			data.Add(AmfloMAG.EnumParameter.FlowForeward,	Device.FlowForeward);

			UpdateGUI_Parameter(data, Device.DeviceName);
		}
		
		/// <summary>
		/// Fill the linearization table
		/// </summary>
		public void UpdateLinearizationTable()
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new UpdateLinearizationTableHandler(UpdateLinearizationTable));
				return;
			}

			int row = 0;
			
			uiLinearization.Items.Clear();
			
			foreach (KeyValuePair<decimal, decimal> entry in Device.LinearizationTable)
			{
				int nr = row++;
				ListViewItem item = new ListViewItem(nr.ToString());
				
				item.SubItems.Add(new ListViewItem.ListViewSubItem(item, entry.Key.ToString()));
				item.SubItems.Add(new ListViewItem.ListViewSubItem(item, entry.Value.ToString()));

				uiLinearization.Items.Add(item);
			}
		}
		
		/// <summary>
		/// Update whole GUI (used e.g. for culture switching)
		/// </summary>
		public void UpdateGUI()
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new UpdateGUI_Handler(UpdateGUI));
				return;
			}
			
			uiSN_Text.Text 			= T("uiSN_Text");
			uiDN_Text.Text 			= T("uiDN_Text");
			uiGain_Text.Text 		= T("uiGain_Text");
			uiOffset_Text.Text 		= T("uiOffset_Text");
			uiPulseValue_Text.Text	= T("uiPulseValue_Text");
			uiCutOff_Text.Text		= T("uiCutOff_Text");
			uiVersion_Text.Text		= T("uiVersion_Text");
			uiFlowDirection_Text.Text = T("uiFlowDirection_Text");

			Speed.Text = T("Speed");
			Factor.Text = T("Factor");
			
			uiFlowChart_Toggle.ToolTipText			= T("uiFlowChart");
			uiLinTable.ToolTipText 		= T("uiLinTable");
			uiExport.ToolTipText 		= T("uiExport");
			uiUnlock.ToolTipText 		= T("uiUnlock");
			uiLinearization_Text.Text 	= T("uiLinTable");
			uiWrite.Text				= T("uiWrite");

			uiChart.Titles[0].Text			= T("Speed");
			uiService.ToolTipText			= T("Service");
			
			SetModifiedHint();
		}

		/// <summary>
		/// Shows an additional hint if the device was modified with an code.
		/// (This hint marks, that the device has a different setup of contols
		/// f.e. the output format might have been changed).
		/// </summary>
		public void SetModifiedHint()
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new SetModifiedHintHandler(SetModifiedHint));
				return;
			}
			
			// Reports the mode detected on the device, not the mode selected in this session.
			switch (Device.ModeDetected)
			{
				case AmfloMAG.EnumAccessMode.Service:
					uiModifiedByMode.Text = T("ModifiedByService");
					uiModifiedByMode.Visible = true;
					break;
				case AmfloMAG.EnumAccessMode.Admin:
					uiModifiedByMode.Text = T("ModifiedByAdmin");
					uiModifiedByMode.Visible = true;
					break;
				default:
					uiModifiedByMode.Text = "";
					uiModifiedByMode.Visible = false;
					break;
			}
		}
		
		/// <summary>
		/// freshly wrote to plugin device (write returned done) 
		/// </summary>
		/// <param name="count">number of tokens sent</param>
		public void WritingDone(int count)
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new WritingDoneHandler(WritingDone), new object[] { count });
				return;
			}

			// After a write the parameters are read back so the boxes show what the device
			// actually holds.
			uiWrite.Enabled = true;
			
			// device answer, check it works as desired...
			if (Device.Read(AmfloMAG.EnumReadData.DeviceParameter))
			{
				Update(AmfloMAG.EnumReadData.DeviceParameter);
			}
			
			uiProgressBar.Visible = false;
		}
		
		/// <summary>
		/// text das über schnittstelle angezeigt werden soll
		/// hier derivationsspezifisch ausprogrammieren
		/// (die graphische Anzeige hängt von der Struktur der daten ab und wird in der Unterklasse implementiert) 
		/// </summary>
		public void Update(AmfloMAG.EnumReadData subject)
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new UpdateHandler(Update), new object[] { subject });
				return;
			}
			
			switch (subject)
			{
				case AmfloMAG.EnumReadData.DeviceVersion:
					if (Device.Read(AmfloMAG.EnumReadData.DeviceVersion))
					{
						UpdateVersion();
					}
					break;
				case AmfloMAG.EnumReadData.DeviceParameter:
					if (Device.Read(AmfloMAG.EnumReadData.DeviceParameter))
					{
						UpdateParameter();
					}
					break;
				case AmfloMAG.EnumReadData.LinearizationTable:
					if (Device.Read(AmfloMAG.EnumReadData.LinearizationTable))
					{
						UpdateLinearizationTable();
					}
					break;				
			}
		}
		#region Virtual Plugin Interface
		
		/// <summary>
		/// initialize plugin
		/// </summary>
		/// <param name="intConnectionCategory">category of connection (see constants above)</param>
		/// <param name="intConnectionType">type of connection (e. g. serial port, see constants above)</param>
		/// <param name="strDeviceName">name of port to use for data transfer (eg: 'COM1')</param>
		/// <param name="intBaudRate">baud rate for port (e. g. 9600 baud)</param>
		/// <param name="intTimeoutOffset">timout offset between to bytes</param>
		/// <param name="intPrimaryAddress">primary adress of rotogerate </param>
		/// <param name="intSecondaryAddress"></param>
		/// <param name="strVersionByte">Version byte from rotogerate </param>
		/// <param name="strManufacturer">Manufacturer from rotogerate </param>
		public override void Initialize(int intConnectionCategory, int intConnectionType, string strDeviceName, int intBaudRate, int intTimeoutOffset, int intPrimaryAddress, int intSecondaryAddress, string strVersionByte, string strManufacturer) 
		{
			// Only the port name and baud rate are used from the host's connection settings.
			Device.PortName = strDeviceName;
			Device.Baudrate = intBaudRate;
		}

		/// <summary>
		/// notification of change in user interface language
		/// </summary>
		public override void cultureChanged() 
		{
			UpdateGUI();
		}

		/// <summary>
		/// open connection to device
		/// </summary>
		public override void connect() 
		{
			if ((Device != null)
			&& Device.Connect())
			{
				// The Unlock button is shown only when licence data can be loaded at connect time.
				uiUnlock.Visible = Device.DonglePluggedIn = IniDataLoader.GetLicenseData() != null;
				
				// read intial data
				if (Device.Read(AmfloMAG.EnumReadData.DeviceVersion))
				{
					Update(AmfloMAG.EnumReadData.DeviceVersion);
				}

				if (Device.Read(AmfloMAG.EnumReadData.DeviceParameter))
				{
					Update(AmfloMAG.EnumReadData.DeviceParameter);
				}
				
				DongleInfo = IniDataLoader.GetLicenseData();
				// checkDongle false always yields a locked state, so every connect starts with the
				// protected fields disabled.
				Unlock(false);
			}
		}
		
		/// <summary>
		/// close connection to device
		/// </summary>
		public override void disconnect() 
		{
			Device.Disconnect();
		}
		#endregion Virtual Plugin Interface

		#region Event Handler - Control
		private void UpdateGUI_Version(string version)
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new UpdateGUI_VersionHandler(UpdateGUI_Version), new object[] { version });
				return;
			}

			uiVersion.Text = version;
		}

		/// <summary>
		/// Update GUI (with the device parameters)
		/// </summary>
		/// <param name="data">parameter values</param>
		/// <param name="deviceName">device name string</param>
		internal void UpdateGUI_Parameter(Dictionary<AmfloMAG.EnumParameter, object> data, string deviceName)
		{
			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				Invoke(new UpdateGUI_ParameterHandler(UpdateGUI_Parameter), new object[] { data, deviceName });
				return;
			}
			
			// An empty device name keeps the current title.
			if (!string.IsNullOrEmpty(deviceName))
			{
				uiTitle.Text = deviceName;		
			}
			
			foreach (KeyValuePair<AmfloMAG.EnumParameter, object> datum in data)
			{
				// Each entry is handled separately. A null value or a failed cast skips only that
				// field.
				try
				{
					switch (datum.Key)
					{
						case AmfloMAG.EnumParameter.SerialNumber:
							UpdateTextBox(datum.Value.ToString(), ref uiSN);
							break;								
						case AmfloMAG.EnumParameter.DN:
							UpdateTextBox(datum.Value.ToString(), ref uiDN);
							break;								
						case AmfloMAG.EnumParameter.Gain:
							UpdateTextBox(datum.Value.ToString(), ref uiGain);
							break;								
						case AmfloMAG.EnumParameter.Offset:
							UpdateTextBox(datum.Value.ToString(), ref uiOffset);
							break;								
						case AmfloMAG.EnumParameter.PulseValue:
							UpdateTextBox(datum.Value.ToString(), ref uiPulseValue);
							break;								
						case AmfloMAG.EnumParameter.Cutoff:
							UpdateTextBox(datum.Value.ToString(), ref uiCutOff);
							break;								
						case AmfloMAG.EnumParameter.Version:
							UpdateTextBox(datum.Value.ToString(), ref uiVersion);
							break;								
						case AmfloMAG.EnumParameter.FredsMagicNumber:
							UpdateTextBox(datum.Value.ToString(), ref uiFredsMagicNumber);
							break;								
						case AmfloMAG.EnumParameter.Filter:
							UpdateTextBox(datum.Value.ToString(), ref uiFilter);
							break;								
						case AmfloMAG.EnumParameter.FlowForeward:
							UpdateCheckBox((bool)datum.Value, ref uiFlowDirection);
							break;								
					}
				}
				catch (Exception)
				{
				}
			}
		}
		
		private void UpdateTextBox(string text, ref TextBox box)
		{
			// Once Tag holds a bool, the text is kept and only the colour follows the dirty flag
			// (salmon when true). Text is filled only while Tag is still not a bool.
			if ((box != null)
			&&  (box.Tag is bool))
			{
				box.BackColor = ((bool)box.Tag ? Color.LightSalmon : SystemColors.Window);
				return;
			}
			
			// Setting Text raises TextChanged, which calls SetDirty. The two lines after it must
			// come later to undo that mark.
			box.Text		= text;
			box.BackColor	= SystemColors.Window;
			box.Tag			= false;
		}
		
		private void UpdateCheckBox(bool selected, ref CheckBox box)
		{
			if ((box != null)
			&&  (box.Tag is bool))
			{
				box.BackColor = ((bool)box.Tag ? Color.LightSalmon : SystemColors.Window);
				return;
			}
			
			// Setting Checked raises CheckedChanged and marks the box dirty, so the reset must
			// follow it. Control matches the designer background.
			box.Checked		= selected;
			box.BackColor	= SystemColors.Control;
			box.Tag			= false;
		}
		#endregion Event Handler - Control

		#region Event Handler - GUI
		void uiLinearization_SizeChanged(object sender, EventArgs e)
		{
			// Width is the client width per column, clamped to 100..200. For example 284 / 3 = 94
			// becomes 100. Columns must not be empty.
			int width = Math.Min(Math.Max(uiLinearization.ClientSize.Width / uiLinearization.Columns.Count, 100), 200);
			
			foreach (ColumnHeader col in uiLinearization.Columns)
			{
				col.Width = width;
			}
		}
		
		void uiSN_TextChanged(object sender, EventArgs e)
		{
			SetDirty(uiSN);
		}
		
		void uiDN_TextChanged(object sender, EventArgs e)
		{
			SetDirty(uiDN);
		}
		
		void uiGain_TextChanged(object sender, EventArgs e)
		{
			SetDirty(uiGain);
		}
		
		void uiOffset_TextChanged(object sender, EventArgs e)
		{
			SetDirty(uiOffset);
		}
		
		void uiPulseValue_TextChanged(object sender, EventArgs e)
		{
			SetDirty(uiPulseValue);
		}
		
		void uiCutOff_TextChanged(object sender, EventArgs e)
		{
			SetDirty(uiCutOff);
		}
		
		void uiFredsMagicNumber_TextChanged(object sender, EventArgs e)
		{
			SetDirty(uiFredsMagicNumber);
		}
		
		void uiFilter_TextChanged(object sender, EventArgs e)
		{
			SetDirty(uiFilter);
		}
		
		void uiFlowDirection_CheckedChanged(object sender, EventArgs e)
		{
			SetDirty(uiFlowDirection);
		}
		
		void uiTitle_DoubleClick(object sender, EventArgs e)
		{
			// In Admin mode a double-click with no uint Tag starts the count at 1. The next two
			// raise it to 3, and the double-click after that reveals Filter and the magic number.
			// Outside Admin mode the count restarts at 1.
			if ((AmfloMAG.EnumAccessMode.Admin == Device.Mode)
			&&  (uiTitle.Tag is uint))
			{
				uint counter = (uint)uiTitle.Tag;
				
				if (3 == counter)
				{
					uiFilter.Visible = true;
					uiFilter_Text.Visible = true;
					uiFilter_Write.Visible = true;
					
					uiFredsMagicNumber.Visible = true;
					uiFredsMagicNumber_Text.Visible = true;
					uiFredsMagicNumber_Write.Visible = true;
				}
				else
				{
					uiTitle.Tag = counter + 1;
				}
			}
			else
			{
				uiTitle.Tag = 1u;
			}
		}
        
		void uiModifiedByMode_Click(object sender, EventArgs e)
		{
		}

		void SyvoVel_KeyUp(object sender, KeyEventArgs e)
		{
			if (Keys.F5 == e.KeyCode)
			{
				// F5 brings the Unlock button back only if licence data was stored at connect.
				uiUnlock.Visible = (DongleInfo != null);
			}
		}
		#endregion Event Handler - GUI

		#region Event Handler - Service/Admin
		/// <summary>
		/// Linearization button pressed - show linearization table
		/// </summary>
		/// <param name="sender">sender of event</param>
		/// <param name="e">event args</param>
		void uiLinTable_Click(object sender, EventArgs e)
		{
			uiLinearization.Visible = true;
			uiLinearization_Text.Visible = true;
			
			uiChart.Visible = false;

			// The table is read fresh from the device each time it is shown.
			if (Device.Read(AmfloMAG.EnumReadData.LinearizationTable)
			&&  (Device.LinearizationTable != null))
			{
				Update(AmfloMAG.EnumReadData.LinearizationTable);
			}
		}
		
		void uiExport_Click(object sender, EventArgs e)
		{
			Export();
		}
		
		/// <summary>
		/// Service button pressed - switch to service operation
		/// </summary>
		/// <param name="sender">sender of event</param>
		/// <param name="e">event args</param>
		void uiService_Click(object sender, EventArgs e)
		{
			// try stupid service key number...
			ServiceCode service = new ServiceCode();

			if (DialogResult.OK == service.ShowDialog())
			{
				// The service code is accepted only while the mode is still Unknown, so it never
				// replaces Admin or an existing Service mode.
				if ((!string.IsNullOrEmpty(service.Code))
				&&  (service.Code == ServicePassword)
				&&  (AmfloMAG.EnumAccessMode.Unknown == Device.Mode))
				{
					Device.Mode = AmfloMAG.EnumAccessMode.Service;
					ServiceEnabled();

					if (Device.Read(AmfloMAG.EnumReadData.DeviceParameter))
					{
						Update(AmfloMAG.EnumReadData.DeviceParameter);
					}
					
					// The Unlock button follows the dongle flag set at connect.
					uiUnlock.Visible = Device.DonglePluggedIn;
				}
			}
		}

		void uiUnlock_Click(object sender, EventArgs e)
		{
			try
			{
				bool unlocked = Unlock(true);
			
				if (unlocked)
				{
					Device.Mode = AmfloMAG.EnumAccessMode.Admin;
					uiUnlock.Visible = false;
					SetModifiedHint();
				}

				// Write buttons for Filter and the magic number appear only if those fields were
				// already revealed and the unlock succeeded.
				uiFilter_Write.Visible = uiFilter.Visible && unlocked;
				uiFredsMagicNumber_Write.Visible = uiFredsMagicNumber.Visible && unlocked;
			}
			catch (Exception)
			{
			}
		}
		#endregion Event Handler - Service/Admin

		#region Event Handler - First Button - Write
		/// <summary>
		/// Write button pressed - update device data
		/// </summary>
		/// <param name="sender">sender of event</param>
		/// <param name="e">event args</param>
		void uiWrite_Click(object sender, EventArgs e)
		{
			List<WriteDataClass> writeList = new List<WriteDataClass>();
			List<string> writeListStr;
			
			// && binds tighter than ||. The serial number is also written, unedited, whenever the
			// detected mode compares lower than the current mode.
			if ((uiSN.Tag is bool) 
			&&  (bool)uiSN.Tag
			|| (Device.ModeDetected < Device.Mode))
			{
				// The digit after "Sy" is 9 for Admin, 8 for Service and 0 otherwise.
				string prepend = string.Format("Sy{0}",
				                               (AmfloMAG.EnumAccessMode.Admin == Device.Mode ? "9" :
				                                (AmfloMAG.EnumAccessMode.Service == Device.Mode ? "8" : "0")));
				
				// For example, Admin mode with SN "1234" gives "Sy90001234x".
				writeList.Add(new WriteDataClass("SN", prepend + "{0}x", uiSN, 7));
			}

			if ((uiDN.Tag is bool) && (bool)uiDN.Tag)
			{
				writeList.Add(new WriteDataClass("DN",	"Dy{0}x", uiDN, 4)); 
			}
			
			if ((uiGain.Tag is bool) && (bool)uiGain.Tag)
			{
				// The value is built into the format here. "1,5" is padded to "00001,5" and
				// becomes "Iy00001.5x". With Length -1 it is then sent unchanged.
				string text = Check(ref uiGain, 7).Replace(",", ".");
				writeList.Add(new WriteDataClass("Gain", string.Format("Iy{0}x", text), uiGain)); 
			}
			
			if ((uiOffset.Tag is bool) && (bool)uiOffset.Tag)
			{
				writeList.Add(new WriteDataClass("Offset", "Oy{0}x", uiOffset, 6)); 
			}
			
			if ((uiPulseValue.Tag is bool) && (bool)uiPulseValue.Tag)
			{
				writeList.Add(new WriteDataClass("PulseValue", "Py{0}x", uiPulseValue, 4)); 
			}
			
			if ((uiCutOff.Tag is bool) && (bool)uiCutOff.Tag)
			{
				writeList.Add(new WriteDataClass("CutOff", "Uy{0}x", uiCutOff, 4)); 
			}
			
			if ((uiFredsMagicNumber.Tag is bool) && (bool)uiFredsMagicNumber.Tag)
			{
				writeList.Add(new WriteDataClass("FredsMagicNumber", "Cy{0}x", uiFredsMagicNumber, 5)); 
			}
			
			if ((uiFilter.Tag is bool) && (bool)uiFilter.Tag)
			{
				writeList.Add(new WriteDataClass("Filter", "Fy{0}x", uiFilter, 2)); 
			}
			
			if ((uiFlowDirection.Tag is bool) && (bool)uiFlowDirection.Tag)
			{
				// Checked (forward) sends "Ny0x", unchecked sends "Ny1x".
				writeList.Add(new WriteDataClass("FlowDirection", string.Format("Ny{0}x", (uiFlowDirection.Checked ? 0 : 1)), uiFlowDirection));
			}

			writeListStr = new List<string>();
			
			foreach (WriteDataClass data in writeList)
			{
				if (data.Box is TextBox)
				{
					TextBox box = (TextBox)data.Box;
					
					writeListStr.Add(string.Format(data.Format, Check(ref box, data.Length)));
					
					// Clearing the dirty flag keeps the field from being sent again on the next
					// write.
					box.Tag = false;
				}
				else
				{
					if (data.Box is CheckBox)
					{
						((CheckBox)data.Box).Tag = false;
					}
					
					// Non-TextBox entries already carry the full command in Format.
					writeListStr.Add(data.Format);				
				}	
			}
			
			Device.Write(writeListStr);
		}
		#endregion Event Handler - First Button - Write
		
		#region Event Handler - Second Button - Flow Chart
		/// <summary>
		/// Second button pressed - toggles between chart and values
		/// </summary>
		/// <param name="sender">sender of event</param>
		/// <param name="e">event args</param>
		void uiFlowChart_Toggle_Changed(object sender, EventArgs e)
		{
			// Checked changes only here, on each click.
			bool chart = uiFlowChart_Toggle.Checked = !uiFlowChart_Toggle.Checked;
			
			uiLinearization.Visible = false;
			uiLinearization_Text.Visible = false;
			uiChart.Visible = true;
			
			uiFlowChart_Toggle.Image	= (chart ? Properties.Resources.Charting_32x32 : Properties.Resources.Chart_32x32);

			if (chart)
			{
				uiFlowChart_Toggle.Enabled = false;

				uiWrite.Enabled = uiLinTable.Enabled = uiExport.Enabled = uiService.Enabled = uiUnlock.Enabled = !chart;

				uiSN_Write.Enabled = 
				uiDN_Write.Enabled = 
				uiGain_Write.Enabled =
				uiOffset_Write.Enabled =
				uiPulseValue_Write.Enabled =
				uiCutOff_Write.Enabled =
				uiFlowDirection_Write.Enabled =
				uiFilter_Write.Enabled =
				uiFredsMagicNumber_Write.Enabled = !chart;
					
				// A new run starts with an empty series. The points then arrive through
				// SetChartData.
				uiChart.Series[0].Points.Clear();
				uiChart.Series[0].Tag = 0u;
				
				Device.Read(AmfloMAG.EnumReadData.FlowChartData);
			}
			else
			{
				// Leaving the chart view stops the flow data.
				Device.FlowChart_Stop(false);
			}

			// While the chart runs, writing, the other toolbar actions and all field write buttons
			// stay disabled.
			uiWrite.Enabled = uiLinTable.Enabled = uiExport.Enabled = uiService.Enabled = uiUnlock.Enabled = !chart;

			uiSN_Write.Enabled = 
			uiDN_Write.Enabled = 
			uiGain_Write.Enabled =
			uiOffset_Write.Enabled =
			uiPulseValue_Write.Enabled =
			uiCutOff_Write.Enabled =
			uiFlowDirection_Write.Enabled =
			uiFilter_Write.Enabled =
			uiFredsMagicNumber_Write.Enabled = !chart;
		}
		#endregion Event Handler - Second Button - Flow Chart
		
		#region Helper - Export
		private void Export()
		{
			// setup export file dialog...
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			
			saveFileDialog.AddExtension = true;
			saveFileDialog.CheckPathExists = true;
			saveFileDialog.DefaultExt = "csv";
			saveFileDialog.Filter = "csv files (*.csv)|*.csv|txt files (*.txt)|*.txt|All files (*.*)|*.*" ;
			saveFileDialog.FilterIndex = 1;
			// Spaces in the device name become underscores. For example "ABC 1" with SN "42" gives
			// "ABC_1_42.csv".
			saveFileDialog.FileName = string.Format("{0}_{1}.csv", Device.DeviceName.Replace(' ', '_'), uiSN.Text);			
			saveFileDialog.OverwritePrompt = true;
			saveFileDialog.ValidateNames = true;
			
			// show ...
			if (DialogResult.OK == saveFileDialog.ShowDialog())
			{
				string filename = saveFileDialog.FileName;
				
				// UTF8Encoding(true) writes a byte order mark at the start of the file.
				StreamWriter sw = new StreamWriter(filename, false, new UTF8Encoding(true));
				string line = "";
				
				try
				{

					ExportData settings = new ExportData(T("ExportData_Title"), T("ExportData_Comma"), T("ExportData_Tab"), T("ExportData_Semicolon"), T("ExportData_SeparatorChar"));
					
					if (DialogResult.OK == settings.ShowDialog())
					{
						sw.WriteLine("Example Instruments Ltd");
						sw.WriteLine(Device.DeviceName);
						
						sw.WriteLine(T("ParameterHeader").Replace(';', settings.Separator));
						
						// Fields are joined with ';', which is then swapped for the chosen
						// separator. Every '.' then becomes the installed UI culture's decimal
						// separator; for example "1.5" turns into "1,5" on a German system.
						line = string.Format("{0};{1};{2};{3};{4};{5};".Replace(';', settings.Separator), uiSN.Text, uiDN.Text, uiGain.Text, uiOffset.Text, uiPulseValue.Text, uiCutOff.Text).Replace(".", CultureInfo.InstalledUICulture.NumberFormat.NumberDecimalSeparator);
						
						// The version is appended after the decimal replacement, so its dots are
						// not turned into decimal separators. They become '▪' instead.
						line += Device.Version.Replace('.', '▪');
						
						sw.WriteLine(line);
						
						// The table is read from the device again for the export.
						if (Device.Read(AmfloMAG.EnumReadData.LinearizationTable)
						&&  (Device.LinearizationTable != null))
						{
							sw.WriteLine("");
							sw.WriteLine(T("LinearizationHeader").Replace(';', settings.Separator));
							
							int row = 0;
							
							foreach (KeyValuePair<decimal, decimal> entry in Device.LinearizationTable)
							{
								// Rows are numbered from 0 in table order and use the same
								// separator and decimal replacement as the parameter line.
								sw.WriteLine(string.Format("{0};{1};{2}".Replace(';', settings.Separator), row++, entry.Key, entry.Value).Replace(".", CultureInfo.InstalledUICulture.NumberFormat.NumberDecimalSeparator));
							}
						}
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					if (null != sw)
					{
						sw.Close();
					}
				}

				// Opens the file with its associated program. This also happens when the separator
				// dialog was cancelled or writing failed, so the file may be empty or partial.
				// Without an associated program (Mono without a desktop) the file is left as written.
				try
				{
					Process.Start(filename);
				}
				catch (Exception)
				{
				}
			}
		}
		#endregion Helper - Export
		
		#region Helper - Check
		/// <summary>
		/// For length &gt; 0, longer text is cut to its first length characters and shorter text is
		/// left-padded with '0'. With length 4, "25" gives "0025" and "12345" gives "1234". For
		/// length &lt;= 0 the result is "".
		/// </summary>
		private string Check(ref TextBox box, int length)
		{
			string text = "";
			
			if (0 < length)
			{
				if (length < box.Text.Length)
				{
					text = box.Text.Substring(0, length);
				}
				else
				{
					text = new string('0', length - box.Text.Length) + box.Text;
				}
			}
			
			return text;
		}
		#endregion Helper - Check
		
		private bool ServiceEnabled()
		{
			// Gain, Offset and CutOff are editable only in Service mode. The return value reports
			// that state.
			uiOffset.Enabled 		= (AmfloMAG.EnumAccessMode.Service == Device.Mode);
			uiGain.Enabled 			= 
			uiCutOff.Enabled 		= uiOffset.Enabled;
			
			return uiGain.Enabled;
		}
		
		private bool Unlock(bool checkDongle)
		{
			bool unlocked = false;

			// Invoke is required... thread problem
			if (InvokeRequired)
			{
				unlocked = (bool)Invoke(new UnlockHandler(Unlock), new object[] { checkDongle });
				return unlocked;
			}

			try
			{
				// This is true only when checkDongle is set and the key checks valid. An exception
				// leaves it false.
				unlocked = IniDataLoader.IsKeyValid(DongleInfo) && checkDongle;
			}
			catch (Exception)
			{
			}
			
			// PulseValue is always editable.
			uiPulseValue.Enabled = true;

			uiSN.Enabled = 
			uiDN.Enabled = 
			uiGain.Enabled = 
			uiOffset.Enabled = 
			uiCutOff.Enabled = 
			uiFlowDirection.Enabled = 
			uiFilter.Enabled = 
			uiFredsMagicNumber.Enabled = unlocked;
					
			// This overrides the previous block for these three fields: they are also enabled in
			// Service mode without a dongle.
			uiGain.Enabled = 
			uiOffset.Enabled = 
			uiCutOff.Enabled = AmfloMAG.EnumAccessMode.Service == Device.Mode || unlocked;
			
			return unlocked;
		}

		private void SetDirty(Control box)
		{
			// Tag true queues the field for the next write.
			box.BackColor	= Color.LightSalmon;
			box.Tag			= true;
		}
	}
}
