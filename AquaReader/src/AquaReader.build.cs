/*
 * Builds the plugin control that reads and configures the device over the administrator object
 * `_araDevice`. The constructor loads protocol definitions from an XML file next to the assembly
 * and hangs the standard and service protocols on the two tab pages through their `Tag`.
 * Initialize must run before `connect`: it configures the connection, caches the meter addresses
 * and fills all texts. Selecting a tab, saving and the toolbar buttons open small dialogs, call
 * the administrator and report failures through `Device_ErrorEvent` with a numeric code. They
 * share `_intAccessLevel` and `_strPassword`, which `checkPassowrd` lowers and fills and
 * `disconnect` resets to 3 and empty.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using PluginInterface;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using BRIBEVIO.Helper;
using GalvoRix;

namespace AquaReader
{
	public partial class AquaReader : PluginControl
	{
		#region Constructors

		/// <summary>
		/// Any exception from designer setup, administrator creation or loading the XML
		/// configuration is shown in a message box and swallowed, so construction itself never
		/// throws.
		/// </summary>
		public AquaReader()
		{
			try
			{		
				InitializeComponent();
				
				// The administrator is given the pause between requests, 100, once at
				// construction.
				_araDevice = new AquaReaderAdministrator(TIMEOUT_BETWEEN_REQUESTS);
				_araDevice.ErrorEvent += new ErrorEventHandler(Device_ErrorEvent);
			   
				// The type array names the DataPoint subclasses so the serializer can read the
				// mixed data-point lists in the configuration file.
				_ardDeviceData = (AquaReaderData)XMLSerializer.loadObject(CONFIGFILE, typeof(AquaReaderData), 
					new Type[] { typeof(NumberDataPoint), typeof(ListDataPoint), typeof(DateDataPoint), typeof(StringDataPoint), typeof(ErrorDataPoint) });
				// Each tab page carries its protocol in `Tag`; the tab-change and save handlers
				// read it back to decide what to load or write.
				tbpStandard.Tag = _ardDeviceData.StandardProtocol;
				tbpService.Tag = _ardDeviceData.ServiceProtocol;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.ToString(), "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion

		#region Member

		#region Instance

		private AquaReaderAdministrator _araDevice;
		/// <summary>
		/// Meter identity used in every device call; the primary address is replaced after a
		/// successful address change, and the secondary address can be changed by
		/// `saveProtocolData` through its `ref` parameter.
		/// </summary>
		private int _intPrimaryAddress;
		private int _intSecondaryAddress;
		private string _strManufacturer;
		private string _strVersionByte;
		/// <summary>
		/// Password and access level gained through `checkPassowrd`; a lower level number allows
		/// more, and 3 is the starting level that needs no password.
		/// </summary>
		private string _strPassword = "";
		private int _intAccessLevel = 3;
		private AquaReaderData _ardDeviceData;

		#endregion

		#region Consts

		/// <summary>
		/// Resolved once from the executing assembly's folder, so the XML must sit beside the
		/// plugin DLL.
		/// </summary>
		private static String CONFIGFILE = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AquaReader.xml");

		private static int TIMEOUT_BETWEEN_REQUESTS = 100;

		#endregion

		#endregion

		#region Init
		
		/// <summary>
		/// Baud rates below 300 are replaced by 2400, so 0 becomes 2400 while 9600 is kept;
		/// `UseFIFO` comes from the base control.
		/// </summary>
		public override void Initialize(int intConnectionCategory, int intConnectionType, string strDeviceName, int intBaudRate, int intTimeoutOffset, int intPrimaryAddress, int intSecondaryAddress, string strVersionByte, string strManufacturer)
		{
			_araDevice.ConnectionType = intConnectionType;
			_araDevice.UseFIFO = UseFIFO;
			_araDevice.COMPort = strDeviceName;
			_araDevice.BusSpeed = intBaudRate >= 300 ? (uint)intBaudRate : 2400;
			_araDevice.TimeoutOffset = intTimeoutOffset;

			_intPrimaryAddress = intPrimaryAddress;
			_intSecondaryAddress = intSecondaryAddress;
			_strManufacturer = strManufacturer;
			_strVersionByte = strVersionByte;

			// Called last so that texts and the medium selection are filled once the connection
			// settings are in place.
			cultureChanged();
		}

		/// <summary>
		/// Rebuilds the medium list in the fixed order Water, WarmWater; `getMedium` depends on
		/// that order because it maps index 1 to WarmWater.
		/// </summary>
		public override void cultureChanged()
		{
			ResourceFormatter rfrm = ResourceFormatter.Instance;

			//General
			tsbExport.ToolTipText = rfrm.getString("ExportSettings");
			tsbChangePrim.ToolTipText = rfrm.getString("ChangeBusAddress");
			tsbChangeBaudrate.ToolTipText = rfrm.getString("ChangeDaudrate");
			tsbChangePWD.ToolTipText = rfrm.getString("changepwd");
			tsbResetDevice.ToolTipText = rfrm.getString("ResetDevice");
			tsbCamera1.ToolTipText = rfrm.getString("GetCameraPicture") + " 1";
			tsbCamera2.ToolTipText = rfrm.getString("GetCameraPicture") + " 2";

			tbpStandard.Text = rfrm.getString("WaterMeter");
			tbpService.Text = rfrm.getString("AquaReader");

			lblMedium.Text = rfrm.getString("Fluid");
			cbxMedium.Items.Clear();
			cbxMedium.Items.Add(rfrm.getString(Medium.Water.ToString()));
			cbxMedium.Items.Add(rfrm.getString(Medium.WarmWater.ToString()));
			// Clearing the items drops the selection, so the device's medium is selected again by
			// its translated text.
			setMedium(_araDevice.DeviceMedium);

			btnSave.Text = rfrm.getString("Save");

			// Each data point refreshes its own label text; a null list is skipped.
			updateDataPointListLanguage(_ardDeviceData.StandardProtocol.DataPointList);
			updateDataPointListLanguage(_ardDeviceData.ServiceProtocol.DataPointList);
		}

		private void updateDataPointListLanguage(List<DataPoint> arlDataPointList)
		{
			if (arlDataPointList != null)
			{
				foreach (DataPoint dpnCurrent in arlDataPointList)
				{
					dpnCurrent.updateLanguage();
				}
			}
		}
		#endregion

		#region PluginControl Members

		/// <summary>
		/// Connect the device.
		/// </summary>
		public override void connect()
		{
			// The handler is called directly because assigning the tab that is already selected
			// raises no SelectedIndexChanged; if another tab was selected, the assignment raises
			// it as well.
			tbcProtocol.SelectedTab = tbpStandard;
			tbcProtocol_SelectedIndexChanged(tbcProtocol, new EventArgs());
		}

		/// <summary>
		/// Disconnect the device and reset the access level.
		/// </summary>
		public override void disconnect()
		{
			// Forgets the credentials so the next protected action asks for a password again.
			_strPassword = "";
			_intAccessLevel = 3;
		}

		#endregion

		#region Events

		#region DeviceEvents 

		/// <summary>
		/// Errors are passed to the host only when one is attached; without a host they are
		/// dropped.
		/// </summary>
		private void Device_ErrorEvent(int intErrorNumber, String strErrorDescription)
		{
			if (this.Host != null)
			{
				this.Host.Error(intErrorNumber, strErrorDescription, this);
			}
		}

		#endregion

		#region GUIEvents

		#region onSelectedProtocolChanged

		/// <summary>
		/// Loads the selected tab's protocol from the device and lays its data-point controls out
		/// on that page; tabs without a protocol `Tag` are ignored.
		/// </summary>
		private void tbcProtocol_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (tbcProtocol.SelectedTab.Tag != null && tbcProtocol.SelectedTab.Tag is AquaReaderProtocol)
			{
				AquaReaderProtocol arpProtocol = (AquaReaderProtocol)tbcProtocol.SelectedTab.Tag;
				int intAccessLevel = 3;

                // Standard needs level 3, so no prompt is needed; Service and User need 2,
                // Calibration needs 1; any other type keeps 3.
                switch (arpProtocol.ProtocolType)
                {
                    case AquaReaderProtocolType.Standard:
                        intAccessLevel = 3;
                        break;
                    case AquaReaderProtocolType.Service:
                        intAccessLevel = 2;
                        break;
                    case AquaReaderProtocolType.Calibration:
                        intAccessLevel = 1;
                        break;
                    case AquaReaderProtocolType.User:
                        intAccessLevel = 2;
                        break;
                }
                // Centers a 200 by 153 dialog on the control; at the designer size 667 by 478 that
                // gives (233, 162), since 325 / 2 is truncated to 162.
                if (checkPassowrd(PointToScreen(new Point((Width - 200) / 2, (Height - 153) / 2)), intAccessLevel) == DialogResult.OK)
				{
					Cursor = Cursors.WaitCursor;
					CalculatedProgress cpgNew = null;
					try
					{
						// The progress window gets the range 0 to 3 with step 1.
						cpgNew = initProgressBar(0, 3, 1, true);

						Boolean bolDataAvailable = false;
						int intControlHeigth = 30;
						
						// Fills the values of the protocol's data points from the device, using
						// the password taken by `checkPassowrd`.
						bolDataAvailable = _araDevice.loadProtocolData(_intPrimaryAddress, _intSecondaryAddress, arpProtocol, intAccessLevel, _strPassword, cpgNew);
						setMedium(_araDevice.DeviceMedium);
						// Controls start 30 pixels down, below the medium row.
						intControlHeigth = addProtocolToGui(bolDataAvailable, tbcProtocol.SelectedTab, arpProtocol, intControlHeigth);
						
						// Three controls of 25 pixels end at 30 + 75 = 105, so the splitter moves
						// to 130.
						spcMainSplitter.SplitterDistance = intControlHeigth + 25;
					}
					catch (Exception exc)
					{
						// Load failures are reported under code 10; the finally block closes the
						// progress window and restores the cursor either way.
						Device_ErrorEvent(10, exc.ToString());
					}
					finally
					{
						if (cpgNew != null)
						{
							cpgNew.Close();
						}
						Cursor = Cursors.Default;
					}
				}
			}
		}

		/// <summary>
		/// When the device gave no data, the offset is returned unchanged and a "NoDeviceAnswer"
		/// error is raised instead.
		/// </summary>
		private int addProtocolToGui(Boolean bolDataAvailable, TabPage tbpControl, AquaReaderProtocol arpProtocol, int intControlHeigth)
		{
			if (bolDataAvailable)
			{
				intControlHeigth = addListToGui(tbpControl, intControlHeigth, arpProtocol.DataPointList);
			}
			else
			{
				this.Device_ErrorEvent(10, ResourceFormatter.Instance.getString("NoDeviceAnswer"));
			}

			return intControlHeigth;
		}
		
		/// <summary>
		/// Stacks the controls top to bottom at x = 5 and returns the bottom edge. Controls already
		/// on the page are only moved, so selecting the tab again does not add them twice.
		/// </summary>
		private int addListToGui(TabPage tbpControl, int intOffset, List<DataPoint> arlDataPointList)
		{
			foreach (DataPoint dpnCurrent in arlDataPointList)
			{
				dpnCurrent.DataPointControl.Location = new Point(5, intOffset);
				dpnCurrent.DataPointControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

				if (!tbpControl.Controls.Contains(dpnCurrent.DataPointControl))
				{
					tbpControl.Controls.Add(dpnCurrent.DataPointControl);
				}
				
				intOffset += dpnCurrent.DataPointControl.Height;
			}

			return intOffset;
		}

		#endregion

		#region onExport

		/// <summary>
		/// Exports the medium and every data point as separated text lines, including the service
		/// protocol only while the access level is exactly 2.
		/// </summary>
		private void tsbExport_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				// Dialogs for the toolbar buttons open 35 pixels below the strip, and each next
				// button shifts the x position by 35.
				Point pntLocation = tosToolStrip.PointToScreen(new Point(tosToolStrip.Location.X,
												tosToolStrip.Location.Y + 35));

				checkPassowrd(pntLocation, 2);

				ExportConfiguration fmExpCon = new ExportConfiguration();
				fmExpCon.Location = pntLocation;
				fmExpCon.SecondaryAddress = _intSecondaryAddress;

				if (fmExpCon.ShowDialog() == DialogResult.OK)
				{
					CalculatedProgress cpgNew = initProgressBar(0, 0, 0, false);
				
					Boolean bolDataAvailable = true;
					
					// `&=` does not short-circuit, so every load runs; any single failure makes
					// the whole export fail with code 61.
					bolDataAvailable &= _araDevice.loadProtocolData(_intPrimaryAddress, _intSecondaryAddress, _ardDeviceData.StandardProtocol, 3, _strPassword, cpgNew);
					if (_intAccessLevel == 2)
					{
						bolDataAvailable &= _araDevice.loadProtocolData(_intPrimaryAddress, _intSecondaryAddress, _ardDeviceData.ServiceProtocol, 2, _strPassword, cpgNew);
					}

					if (bolDataAvailable)
					{
						StringBuilder stbExport = new StringBuilder(1000);
						stbExport.AppendLine(ResourceFormatter.Instance.getString("Fluid") + fmExpCon.Separator + _araDevice.DeviceMedium.ToString());
						addProtocolToString(stbExport, fmExpCon.Separator, _ardDeviceData.StandardProtocol);
						if (_intAccessLevel == 2)
						{
							addProtocolToString(stbExport, fmExpCon.Separator, _ardDeviceData.ServiceProtocol);
						}
						// The `StreamWriter` path constructor overwrites an existing file.
						using (StreamWriter swrSaveData = new StreamWriter(fmExpCon.File))
						{
							swrSaveData.Write(stbExport.ToString());
						}
					}
					else
					{
						Device_ErrorEvent(61, ResourceFormatter.Instance.getString("DataexportFailed"));
					}

					cpgNew.Close();
				}
			}
			catch (Exception exc)
			{
				Device_ErrorEvent(60, exc.ToString());
			}
			Cursor = Cursors.Default;
		}

		#endregion

		#region onChangePrimaryAddress

		/// <summary>
		/// Writes a new primary address to the device and reports the change to the host.
		/// </summary>
		private void tsbChangePrim_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{	
				ChangeAddress fmChadr = new ChangeAddress();
				fmChadr.Location = tosToolStrip.PointToScreen(new Point(tosToolStrip.Location.X + 35,
									tosToolStrip.Location.Y + 35));
				fmChadr.PrimaryAddress = _araDevice.DevicePrimaryAddress;

				if (fmChadr.ShowDialog() == DialogResult.OK)
				{
					if (!_araDevice.changePrimaryAddress(_intPrimaryAddress, _intSecondaryAddress, fmChadr.PrimaryAddress))
					{
						Device_ErrorEvent(22, ResourceFormatter.Instance.getString("PrimaryAddressChangeFailed"));
					}
					else
					{
						// The host gets the old cached primary address before it is overwritten on
						// the next line; swapping the two lines would report the new address as
						// the old one.
						Host.MeterChanged(_intPrimaryAddress, _intSecondaryAddress, _strManufacturer, _strVersionByte,
							_araDevice.DevicePrimaryAddress, _intSecondaryAddress, _strManufacturer, _strVersionByte);
						_intPrimaryAddress = _araDevice.DevicePrimaryAddress;
					}
				}
			}
			catch (Exception exc)
			{
				Device_ErrorEvent(20, exc.ToString());
			}

			Cursor = Cursors.Default;
		}

		#endregion

		#region onChangeBaudrate

		/// <summary>
		/// Presets the dialog with the current bus speed; a successful change updates no cached
		/// value in this control.
		/// </summary>
		private void tsbChangeBaudrate_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				ChangeBaudrate fmChbr = new ChangeBaudrate();
				fmChbr.Location = tosToolStrip.PointToScreen(new Point(tosToolStrip.Location.X + 70,
										tosToolStrip.Location.Y + 35));

				fmChbr.Baudrate = (int)_araDevice.BusSpeed;

				if (fmChbr.ShowDialog() == DialogResult.OK)
				{
					if (!_araDevice.changeBaudrate(_intPrimaryAddress, _intSecondaryAddress, fmChbr.Baudrate))
					{
						Device_ErrorEvent(31, ResourceFormatter.Instance.getString("BaudrateChangeFailed"));
					}
				}
			}
			catch (Exception exc)
			{
				Device_ErrorEvent(30, exc.ToString());
			}

			Cursor = Cursors.Default;
		}

		#endregion

		#region onChangePassword

		/// <summary>
		/// Shows the dialog again with a message until both new entries match or the user cancels;
		/// a change is always requested for level 2 and does not update `_strPassword`.
		/// </summary>
		private void tsbChangePWD_Click(object sender, EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;

				ChangePassword fmChpw = new ChangePassword();
				fmChpw.Location = tosToolStrip.PointToScreen(new Point(tosToolStrip.Location.X + 105,
									tosToolStrip.Location.Y + 35));
				bool bolExit = false;

				while (!bolExit)
				{
					if (fmChpw.ShowDialog() == DialogResult.OK)
					{
						if (fmChpw.NewPassword1 == fmChpw.NewPassword2)
						{
							CalculatedProgress cpgNew = initProgressBar(0, 0, 0, false);

							if (!_araDevice.changeUserPassword(_intPrimaryAddress, _intSecondaryAddress, 2,
								fmChpw.OldPassword, fmChpw.NewPassword1, cpgNew))
							{
								Device_ErrorEvent(42, ResourceFormatter.Instance.getString("PasswordChangeFailed"));
							}
							bolExit = true;

							cpgNew.Close();
						}
						else
						{
							fmChpw.Message = ResourceFormatter.Instance.getString("NewPasswordNotEqual");
						}
					}
					else
					{
						bolExit = true;
					}
				}
			}
			catch (Exception exc)
			{
				Device_ErrorEvent(40, exc.ToString());
			}

			Cursor = Cursors.Default;
		}

		#endregion

		#region onResetDevice

		/// <summary>
		/// The reset level and password come from the reset dialog itself, not from
		/// `checkPassowrd`.
		/// </summary>
		private void tsbResetDevice_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				ResetDevice fmResdev = new ResetDevice();
				fmResdev.Location = tosToolStrip.PointToScreen(new Point(tosToolStrip.Location.X + 140,
					tosToolStrip.Location.Y + 35));

				if (fmResdev.ShowDialog() == DialogResult.OK)
				{	
					CalculatedProgress cpgNew = initProgressBar(0, 0, 0, false);
					if (!_araDevice.resetDevice(_intPrimaryAddress, _intSecondaryAddress, fmResdev.Level, fmResdev.Password, cpgNew))
					{
						Device_ErrorEvent(82, ResourceFormatter.Instance.getString("ResetDeviceFailed"));
					}
					cpgNew.Close();
				}
			}
			catch (Exception exc)
			{
				Device_ErrorEvent(80, exc.ToString());
			}

			Cursor = Cursors.Default;
		}

		#endregion

		#region onGetCameraPicture

		/// <summary>
		/// The picture handlers are attached before `getCameraPicture` so pictures raised during
		/// the request reach the dialog.
		/// </summary>
		private void tsbCamera1_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			CameraPicture cpcDisplay = null;

			try
			{
				Point pntLocation = new Point(tosToolStrip.Location.X + 175, tosToolStrip.Location.Y + 35);

				if (checkPassowrd(tosToolStrip.PointToScreen(pntLocation), 2) == DialogResult.OK)
				{
                    cpcDisplay = new CameraPicture(1);
                    cpcDisplay.SecondaryAddress = _intSecondaryAddress;
                    cpcDisplay.ReadOutEvent += new ReadOutEventHandle(_araDevice.ReadOutEventOccurred);
                    _araDevice.NewPictureReceivedEvent += new NewPictureReceivedEventHandle(cpcDisplay.displayNewPicture);

                    cpcDisplay.Location = tosToolStrip.PointToScreen(new Point(tosToolStrip.Location.X + 140,
						tosToolStrip.Location.Y + 35));

					_araDevice.getCameraPicture(_intPrimaryAddress, _intSecondaryAddress, CameraPictureType.Camera0_48Mhz,
                        AquaReaderProtocolType.User, 2, _strPassword);

					cpcDisplay.ShowDialog();
				}
			}
			catch (Exception exc)
			{
				Device_ErrorEvent(50, exc.ToString());
			}
			finally
			{
				// Removing with a new delegate works because delegates compare by target and
				// method; this keeps the administrator from calling into the closed dialog.
				if (cpcDisplay != null)
				{
					cpcDisplay.ReadOutEvent -= new ReadOutEventHandle(_araDevice.ReadOutEventOccurred);
					_araDevice.NewPictureReceivedEvent -= new NewPictureReceivedEventHandle(cpcDisplay.displayNewPicture);
				}
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Same flow as the first camera button, but it requests `Camera1_48Mhz` and reports
		/// failures under code 51.
		/// </summary>
		private void tsbCamera2_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			CameraPicture cpcDisplay = null;

			try
			{
				Point pntLocation = new Point(tosToolStrip.Location.X + 140, tosToolStrip.Location.Y + 35);
				if (checkPassowrd(tosToolStrip.PointToScreen(pntLocation), 2) == DialogResult.OK)
				{
                    cpcDisplay = new CameraPicture(2);
                    cpcDisplay.SecondaryAddress = _intSecondaryAddress;
                    cpcDisplay.ReadOutEvent += new ReadOutEventHandle(_araDevice.ReadOutEventOccurred);
                    _araDevice.NewPictureReceivedEvent += new NewPictureReceivedEventHandle(cpcDisplay.displayNewPicture);

                    cpcDisplay.Location = tosToolStrip.PointToScreen(new Point(tosToolStrip.Location.X + 175,
						tosToolStrip.Location.Y + 35));

					_araDevice.getCameraPicture(_intPrimaryAddress, _intSecondaryAddress, CameraPictureType.Camera1_48Mhz,
                        AquaReaderProtocolType.User, 2, _strPassword);

					cpcDisplay.ShowDialog();
                }
			}
			catch (Exception exc)
			{
				Device_ErrorEvent(51, exc.ToString());
			}
			finally
			{
				if (cpcDisplay != null)
				{
					cpcDisplay.ReadOutEvent -= new ReadOutEventHandle(_araDevice.ReadOutEventOccurred);
					_araDevice.NewPictureReceivedEvent -= new NewPictureReceivedEventHandle(cpcDisplay.displayNewPicture);
				}
			}

			Cursor = Cursors.Default;
		}

		#endregion

		#region onSaveData

		/// <summary>
		/// Writes the standard protocol and medium to the device; the button has no effect on other
		/// tabs.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
            int intOldSecondaryAddress = _intSecondaryAddress;
            try
            {
				if ( tbcProtocol.SelectedTab.Tag != null && tbcProtocol.SelectedTab.Tag is AquaReaderProtocol &&
						((AquaReaderProtocol)tbcProtocol.SelectedTab.Tag).ProtocolType == AquaReaderProtocolType.Standard)
				{
					// Places the 200 by 153 dialog so its bottom-right corner meets the button's;
					// with the button at (3, 286) and size 75 by 23, that is (-122, 156) in panel
					// coordinates.
					Point pntLocation = new Point(btnSave.Location.X - (200 - btnSave.Width), btnSave.Location.Y - (153 - btnSave.Height));
					if (checkPassowrd(spcDetailSplitter.Panel2.PointToScreen(pntLocation), 2) == DialogResult.OK)
					{
						Cursor = Cursors.WaitCursor;

						CalculatedProgress cpgNew = initProgressBar(0, 0, 0, false);
						// The returned list holds the data points that could not be written; it is
						// reported under code 71 when not empty.
						List<DataPoint> lstReadOnlyValues = _araDevice.saveProtocolData(_intPrimaryAddress, ref _intSecondaryAddress, getMedium(), 
							_ardDeviceData.StandardProtocol, 2, _strPassword, cpgNew);
						cpgNew.Close();

						if (lstReadOnlyValues.Count > 0)
						{
							Device_ErrorEvent(71, createProtocolErrorMessage(lstReadOnlyValues));
						}

						//If the address has been changed, inform the holding "HostMeterList"
						if (intOldSecondaryAddress != _intSecondaryAddress)
						{
							// The device's primary address is used on both sides, so only the
							// secondary address differs in the report.
							this.Host.MeterChanged(_araDevice.DevicePrimaryAddress, intOldSecondaryAddress, _strManufacturer, _strVersionByte,
							   _araDevice.DevicePrimaryAddress, _intSecondaryAddress, _strManufacturer, _strVersionByte);
						}

						Cursor = Cursors.Default;
					}
				}
			}
			catch(Exception exc)
			{
				Device_ErrorEvent(70, exc.ToString());
			}             
        }

		/// <summary>
		/// Creates a message string from the deactivated - Data
		/// </summary>
		private string createProtocolErrorMessage(List<DataPoint> arlErrorList)
		{
			// Builds one header line followed by "- " and the translated name of each data point,
			// one per line.
			ResourceFormatter rfmLanguage = ResourceFormatter.Instance;
			StringBuilder stbMessage = new StringBuilder();
			stbMessage.AppendLine(rfmLanguage.getString("StandardParameterSaveFailed"));
			foreach (DataPoint dpnCurrent in arlErrorList)
			{
				stbMessage.AppendLine("- " + rfmLanguage.getString(dpnCurrent.Name));
			}
			return stbMessage.ToString();
		}
		#endregion

		#region Other Helper method

		/// <summary>
		/// Opens a progress window centered on the control; without `bolSetValues` the range stays
		/// as `resetProgress` leaves it.
		/// </summary>
		private CalculatedProgress initProgressBar(int intStartValue, int intEndvalue, int intStepSize, Boolean bolSetValues)
		{
			CalculatedProgress cpgNew = new CalculatedProgress();
			Point pntMainControl = PointToScreen(Location);

			cpgNew.SetDesktopLocation(pntMainControl.X + this.Width / 2 - cpgNew.Width / 2,
				pntMainControl.Y + this.Height / 2 - cpgNew.Height / 2);
			cpgNew.Show();
			cpgNew.resetProgress();

			if (bolSetValues)
			{
				cpgNew.StartValue = intStartValue;
				cpgNew.EndValue = intEndvalue;
				cpgNew.StepValue = intStepSize;
			}

			return cpgNew;
		}

		/// <summary>
		/// Matches by translated text, so it only works after the items were filled in the current
		/// language; with no match the selection is left as it was, and with duplicates the last
		/// match wins.
		/// </summary>
		private void setMedium(Medium mdmMedium)
		{
			int intTempIndex = -1;
			String strValue = ResourceFormatter.Instance.getString(mdmMedium.ToString());
			for (int i = 0; i < cbxMedium.Items.Count; i++)
			{
				if (cbxMedium.Items[i].ToString() == strValue)
				{
					intTempIndex = i;
				}
			}
			if (intTempIndex >= 0)
			{
				cbxMedium.SelectedIndex = intTempIndex;
			}
		}

		/// <summary>
		/// Index 1 gives WarmWater; any other index, including -1 for no selection, gives Water.
		/// </summary>
		private Medium getMedium()
		{
			Medium mdmMedium = Medium.Water;
			if (cbxMedium.SelectedIndex == 1)
			{
				mdmMedium = Medium.WarmWater;
			}

			return mdmMedium;
		}

		/// <summary>
		/// Checks whether a new password is needed.
		/// </summary>
		private DialogResult checkPassowrd(Point pntFormLocation, int intRequiredAccessLevel)
		{
			DialogResult dsrResult = DialogResult.OK;

			// Prompts only when the current level number is above the required one: at level 3
			// with 2 required it asks, and after OK later calls needing 2 or 3 go through without
			// a prompt. Cancel is returned and the state is left unchanged.
			if (_intAccessLevel > intRequiredAccessLevel)
			{
				EnterPassword fmEnPW = new EnterPassword();

				fmEnPW.Location = pntFormLocation;

				dsrResult = fmEnPW.ShowDialog();

				if (dsrResult == DialogResult.OK)
				{
					_intAccessLevel = intRequiredAccessLevel;
					_strPassword = fmEnPW.Password;
				}
			}

			return dsrResult;
		}

		/// <summary>
		/// Appends one line per data point, in list order, using the given separator.
		/// </summary>
		private void addProtocolToString(StringBuilder stbDestination, String strSeparator, AquaReaderProtocol arpProtocol)
		{
			foreach(DataPoint dpnCurrent in arpProtocol.DataPointList)
			{
				stbDestination.AppendLine(dpnCurrent.ToExportString(strSeparator));
			}
		}

		#endregion

		#endregion

		#endregion
	}
}
