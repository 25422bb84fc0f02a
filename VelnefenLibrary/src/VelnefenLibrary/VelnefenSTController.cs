/*
 * Ties one VelnefenSTControl view to one Velnefen ST device over an M-Bus Communicator. The
 * Initialize overloads store the addressing and open a new Communicator on the COM port number.
 * Connect then opens the link and selects the device when secondary addressing is used. It reads
 * the standard telegram and builds VelnefenST1, VelnefenST2 or VelnefenST3 from the firmware major
 * version, keeping that object as Device and as VelnefenSTLibrary.DeviceInFocus. The view's On_
 * handlers run device commands, log failures through Report and push results back through view
 * methods; most of them do nothing while Device is still null. Log delegates are kept in fields
 * and applied again whenever Device or Connection is created, so they can be set before or after
 * connecting.
 */
using BaseLibrary;
using BusLibrary;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Byte = BaseLibrary.Byte;

namespace VelnefenLibrary
{
	/// <summary>Link types of the service tool; the values are the connection types the plug-in passes too.</summary>
	public enum DongleType
	{
		OptolinkUSB = 0,            // point to point
		WarmTransferUsbAddress = 1, // primary address
		IRDAOverCOM = 2             // secondary address
	}

	/// <summary>
	/// Connects one VelnefenSTControl view to a Velnefen ST device: opens the M-Bus link (012) with the
	/// given addressing, picks VelnefenST1/2/3 by the firmware of the device, and carries out the
	/// view's events, showing the results through the view.
	/// </summary>
	public class VelnefenSTController
	{
		#region Construction

		/// <summary>
		/// Only the view is stored; Connection stays null until Initialize runs, and Device stays
		/// null until Connect succeeds in reading the telegram.
		/// </summary>
		public VelnefenSTController(VelnefenSTControl view)
		{
			View = view;
		}

		#endregion Construction

		#region Properties

		public VelnefenSTControl View { get; private set; }
		public VelnefenST Device { get; private set; }
		public Communicator Connection { get; private set; }
		/// <summary>
		/// Set by Initialize and read by Connect to choose how the device is selected and built.
		/// OnSetAddressing later changes Device.Addressing, not this property.
		/// </summary>
		public MBus.EnumConnectionType Addressing { get; private set; } = MBus.EnumConnectionType.PointToPoint;
		/// <summary>
		/// Meaningful only with Primary addressing; the point-to-point and secondary overloads
		/// store 0.
		/// </summary>
		public byte PrimaryAddress { get; private set; }
		public uint SecondaryAddress { get; private set; }

		/// <summary>
		/// Device-side log targets. UseLogDelegates copies them onto Device, and a null field
		/// clears the device's delegate.
		/// </summary>
		LogDelegates.Information LogInfo;
		LogDelegates.Method LogMethod;
		LogDelegates.Error LogError;
		LogDelegates.Exception LogException;
		LogDelegates.Binary LogBinary;
		/// <summary>
		/// Serial-side log targets, copied onto the Communicator and its port rather than onto the
		/// device.
		/// </summary>
		LogDelegates.Information SerialInfo;
		LogDelegates.Method SerialMethod;
		LogDelegates.Error SerialError;
		LogDelegates.Exception SerialException;
		LogDelegates.Binary SerialBinary;

		#endregion Properties

		#region Set up

		/// <summary>
		/// Applies the delegates at once if Device already exists; otherwise Connect applies them
		/// once it has built the device.
		/// </summary>
		public void SetLogDelegates(LogDelegates.Information info, LogDelegates.Method method, LogDelegates.Error error, LogDelegates.Exception exception, LogDelegates.Binary binary)
		{
			LogInfo = info; LogMethod = method; LogError = error; LogException = exception; LogBinary = binary;
			UseLogDelegates();
		}

		/// <summary>
		/// The same as SetLogDelegates, with the method and error parameters taken in a different
		/// order.
		/// </summary>
		public void SetLogHandler(LogDelegates.Information info, LogDelegates.Error error, LogDelegates.Exception exception, LogDelegates.Method method, LogDelegates.Binary binary)
		{
			SetLogDelegates(info, method, error, exception, binary);
		}

		public void SetCallbacksLogSerial(LogDelegates.Information info, LogDelegates.Method method, LogDelegates.Error error, LogDelegates.Exception exception, LogDelegates.Binary binary)
		{
			SerialInfo = info; SerialMethod = method; SerialError = error; SerialException = exception; SerialBinary = binary;
			UseLogDelegates();
		}

		/// <summary>
		/// Can be called at any time: it only touches the objects that exist. It runs again after
		/// each Initialize and Connect, so delegates set earlier still reach objects created later.
		/// </summary>
		private void UseLogDelegates()
		{
			if (null != Device)
			{
				Device.LogInfo = LogInfo;
				// The Method delegate is wrapped as LogDelegates.Text and used for both LogMethod
				// and LogVerbose. Null is kept as null because building a delegate from a null
				// delegate throws.
				Device.LogMethod = Device.LogVerbose = (null == LogMethod) ? null : new LogDelegates.Text(LogMethod);
				Device.LogError = LogError;
				Device.LogException = LogException;
				Device.LogBinary = LogBinary;
			}
			if (null != Connection)
			{
				Connection.LogInfo = SerialInfo;
				Connection.LogError = SerialError;
				Connection.LogException = SerialException;
				Connection.LogPort(SerialInfo, SerialError, SerialException, (null == SerialMethod) ? null : new LogDelegates.Text(SerialMethod), SerialBinary, null, null);
			}
		}

		/// <summary>Point to point link on port "COM&lt;n&gt;".</summary>
		public bool Initialize(string portName, int baudRate)
		{
			return Initialize(portName, baudRate, MBus.EnumConnectionType.PointToPoint, 0, 0);
		}

		public bool Initialize(string portName, int baudRate, byte primaryAddress)
		{
			return Initialize(portName, baudRate, MBus.EnumConnectionType.Primary, primaryAddress, 0);
		}

		/// <summary>
		/// Any plain int argument, even a literal such as 5, binds to this overload rather than the
		/// byte one, so it selects secondary addressing. The cast to uint wraps negative values: -1
		/// becomes 4294967295.
		/// </summary>
		public bool Initialize(string portName, int baudRate, int secondaryAddress)
		{
			return Initialize(portName, baudRate, MBus.EnumConnectionType.Secondary, 0, (uint)secondaryAddress);
		}

		private bool Initialize(string portName, int baudRate, MBus.EnumConnectionType addressing, byte primaryAddress, uint secondaryAddress)
		{
			// These three properties change before the port name is checked, so they hold the new
			// values even when Initialize returns false.
			Addressing = addressing;
			PrimaryAddress = primaryAddress;
			SecondaryAddress = secondaryAddress;

			// 012 opens "COM" + number, so the number is taken from the port name.
			bool success = byte.TryParse(portName?.ToUpper().Replace("COM", ""), out byte portNumber) && 0 < baudRate;
			// Example: "com3" is upper-cased and stripped to "3", giving port 3. "COM300" does not
			// fit a byte, and a null name gives a null string; in both cases the parse fails, as
			// it does for a baud rate of 0 or less.
			if (success)
			{
				// The previous Communicator is shut down before it is replaced. Device still
				// refers to the old one until the next Connect builds a new device.
				Connection?.Shutdown();
				Connection = new Communicator();
				success = Connection.Initialize(portNumber, (uint)baudRate, true);
				// Runs even when Connection.Initialize failed, so the new Communicator always gets
				// the serial delegates.
				UseLogDelegates();
			}
			return success;
		}

		/// <summary>
		/// Opens the link, selects the device when it is addressed by its secondary address, reads
		/// its standard telegram and makes the device object its firmware asks for.
		/// </summary>
		public bool Connect()
		{
			// Yields false when Initialize never created a Connection, and the later steps are
			// then skipped.
			bool success = Connection?.Open() ?? false;
			byte[] answer = null;

			if (success && MBus.EnumConnectionType.Secondary == Addressing)
			{
				// Version and medium are wildcards: both are known only after the first read.
				Byte[] select = MBus.GetTelegram_UseSecondaryAddress(SecondaryAddress, VelnefenST3.MANUFACTURER, 0xFF, 0xFF);
				// Sends the selection telegram; the request succeeds only if the answer matches
				// MBus.OK.
				success = Connection.Request(Byte.Array(select, 0, -1, false), MBus.OK.ToArray(), "Select device");
			}
			// Skipped when opening or selecting failed. Otherwise answer holds the raw telegram
			// used below.
			success = success && VelnefenST.ReadStandardTelegram(Connection, Addressing, PrimaryAddress, out answer);
			if (success)
			{
				// A major version of 1 or 2 picks VelnefenST1 or VelnefenST2. Any other value, and
				// null when no firmware can be extracted, falls to VelnefenST3; for example, major
				// 4 builds a VelnefenST3.
				switch (VelnefenST.ExtractFirmware(answer, LogError)?.Major)
				{
					case 1:
						// Secondary addressing builds the device from the secondary address alone;
						// the other modes pass the addressing mode and the primary address.
						Device = (MBus.EnumConnectionType.Secondary == Addressing) ? new VelnefenST1(Connection, SecondaryAddress) : new VelnefenST1(Connection, Addressing, PrimaryAddress);
						break;
					case 2:
						Device = (MBus.EnumConnectionType.Secondary == Addressing) ? new VelnefenST2(Connection, SecondaryAddress) : new VelnefenST2(Connection, Addressing, PrimaryAddress);
						break;
					default:
						Device = (MBus.EnumConnectionType.Secondary == Addressing) ? new VelnefenST3(Connection, SecondaryAddress) : new VelnefenST3(Connection, Addressing, PrimaryAddress);
						break;
				}
				// The telegram already read is handed to the device instead of being requested a
				// second time.
				Device.ReadDeviceInfo(answer);
				Device.OnCommandListChanged = View.UpdateCommandListIndicator;
				UseLogDelegates();
				// DeviceInFocus is set before Device.Connect runs, so it points at the new device
				// even if the following steps fail.
				VelnefenSTLibrary.DeviceInFocus = Device;

				// The NKE ends a secondary selection, so the device is selected again after it.
				success = Device.Connect() && (MBus.EnumConnectionType.Secondary != Addressing || Device.SelectDevice());
			}
			// On failure, the device's or the link's last error message is logged. A Device left
			// over from an earlier successful Connect stays in place if this attempt fails before
			// building a new one.
			Report(success, "Connect to Velnefen ST");
			return success;
		}

		#endregion Set up

		#region View updates

		/// <summary>Reads the standard telegram and shows the device information.</summary>
		public void ReadDeviceInfo(VelnefenSTControl view)
		{
			// With no Device, the ?? false makes Report log "Read device info failed". The view is
			// filled through the callback, and lock level and addressing are shown only after a
			// successful read.
			if (Report(Device?.ReadDeviceInfo(view.UpdateDeviceInfo) ?? false, "Read device info"))
			{
				DisplayState(view);
			}
		}

		/// <summary>Shows the device information read last.</summary>
		public void UpdateDeviceInfo(VelnefenSTControl view)
		{
			if (null != Device)
			{
				// Shows the values the device object holds from its last read; no bus request is
				// made here.
				view.UpdateDeviceInfo(Device.SerialNumber, Device.SoftwareVersion, Device.HardwareVersion, Device.Scratchpad, (byte)Device.PrimaryAddress, Device.SecondaryAddress);
				DisplayState(view);
			}
		}

		/// <summary>Lists the categories of the device model, then names them as the device does.</summary>
		public void UpdateCategories(VelnefenSTControl view)
		{
			if (null != Device)
			{
				// The view is cleared, then filled with the model's category names. ReadInfoPages
				// then reports the device's own names through the same view method for
				// GetMatrixRowCount rows; its result is not checked or logged.
				view.ClearCategories();
				foreach (Tuple<byte, string> category in Device.GetCategories())
				{
					view.UpdateCategory(category);
				}
				Device.ReadInfoPages(Device.GetMatrixRowCount(), view.UpdateCategory);
			}
		}

		/// <summary>
		/// Runs in this order: device info, dongle, seal year (shown only if it can be read), then
		/// categories. Each step is skipped while Device is null.
		/// </summary>
		public void InitializeControl(VelnefenSTControl view)
		{
			UpdateDeviceInfo(view);
			On_RefreshDongleState(view);
			if (Device?.ReadSealYear(out string sealYear) ?? false)
			{
				view.DisplaySealYear(sealYear);
			}
			UpdateCategories(view);
		}

		/// <summary>Shows lock level, addressing and the wireless groups of the device.</summary>
		private void DisplayState(VelnefenSTControl view)
		{
			// Requires a non-null Device; both callers check for it. The lock level is shown only
			// when reading it succeeds.
			if (Device.ReadAccessLevel(out PageTypeDefinition.EnumLockLevel level))
			{
				view.DisplayCurrentLockLevel(level);
			}
			view.DisplayWirelessControls(Device.HasLoRa, Device.HasWMBus);
			// The addressing is copied before the lambda, so the view shows the value of this
			// moment even if Device.Addressing changes before the lambda runs.
			MBus.EnumConnectionType addressing = Device.Addressing;
			view.UIThreadAsync(() =>
			{
				view.UsePointToPointAddress = (MBus.EnumConnectionType.PointToPoint == addressing);
				view.UsePrimaryAddress = (MBus.EnumConnectionType.Primary == addressing);
				view.UseSecondaryAddress = (MBus.EnumConnectionType.Secondary == addressing);
			});
		}

		/// <summary>Logs a failed action with the device's reason; returns the result.</summary>
		private bool Report(bool success, string action)
		{
			// Returns success unchanged, so a call can sit inside an if. The reason comes from
			// Device.LastErrorMessage, else from Connection.LastErrorMessage; for example "Counter
			// reset failed." with no reason, or "Counter reset failed: <reason>" with one.
			if (!success)
			{
				string reason = Device?.LastErrorMessage;
				if (string.IsNullOrEmpty(reason)) { reason = Connection?.LastErrorMessage; }
				// MethodBase.GetCurrentMethod names Report itself, not the method that called it.
				LogError?.Invoke($"{action} failed{(string.IsNullOrEmpty(reason) ? "." : ": " + reason)}", MethodBase.GetCurrentMethod(), Thread.CurrentThread);
			}
			return success;
		}

		/// <summary>Makes the view's control of a cell, or null for an empty cell.</summary>
		private ControlMatrixCell CreateCellControl(PageTypeDefinition.Page page, string title)
		{
			// Returns null for a null page or an unlisted page type, and the caller skips it. The
			// first matching type wins, so a page class derived from a type tested earlier gets
			// that earlier control.
			ControlMatrixCell control = null;
			string id = page?.Identifier;
			if (page is CounterPage counter) { control = new ControlCounter(page, title, id, counter.MeterReading, counter.Unit, counter.HighResolutionRest, counter.AfterPointDigits); }
			else if (page is FloatPage real) { control = new ControlFloat(page, title, id, real.Value, real.Unit, real.LowerLimit, real.UpperLimit); }
			else if (page is ListPage list) { control = new ControlListValues(page, title, id, list.Index, list.IdentifierList); }
			else if (page is NumberPage number) { control = new ControlNumber(page, title, id, number.Value, number.Unit, number.LowerLimit, number.UpperLimit); }
			else if (page is IndexPage index) { control = new ControlInteger(page, title, id, index.Value, index.LowerLimit, index.UpperLimit); }
			else if (page is TextPage text) { control = new ControlText(page, title, id, text.Value); }
			else if (page is DatePage date) { control = new ControlDate(page, title, id, date.Value); }
			else if (page is TimePage time) { control = new ControlTime(page, title, id, time.Value); }
			else if (page is InfoPage) { control = new ControlInfo(page, title, id); }
			return control;
		}

		private void WriteCell(VelnefenSTControl view, PageTypeDefinition.Page page)
		{
			// Even after a failed write, the row is cleared and read again, so the view shows what
			// the device holds rather than the edited value.
			Report(Device.WriteCell(page), $"Write cell [{page.Row:D2}|{page.Column:D2}]");
			view.ClearPageControls();
			On_UpdateCategory(view, page.Row);
		}

		private void DisplayAccessLevel(VelnefenSTControl view, bool success, string action)
		{
			// Logs the outcome, then reads the lock level back, so the view shows the device's
			// actual level even when the change failed.
			Report(success, action);
			if (Device.ReadAccessLevel(out PageTypeDefinition.EnumLockLevel level))
			{
				view.DisplayCurrentLockLevel(level);
			}
		}

		#endregion View updates

		#region View events

		public void On_Shutdown()
		{
			// The device is disconnected before its port is shut down. Device and Connection keep
			// their references afterwards.
			Device?.Disconnect();
			Connection?.Shutdown();
		}

		public void On_ReadDeviceInfo(VelnefenSTControl view)
		{
			ReadDeviceInfo(view);
		}

		/// <summary>Shows the cells of the category (matrix row) chosen.</summary>
		public void On_UpdateCategory(VelnefenSTControl view, byte category)
		{
			if (null != Device)
			{
				string title = "";
				// Column 0 holds the row's title: its Identifier labels every other cell, and no
				// control is built for it. If reading column 0 fails, the title stays "".
				// GetColumnCount is called again on each pass of the loop.
				for (byte column = 0; column < Device.GetColumnCount(category); column++)
				{
					// A failed read is logged and only that column is skipped; the remaining
					// columns are still read.
					if (Report(Device.ReadPage(category, column, out PageTypeDefinition.Page page), $"Read cell [{category:D2}|{column:D2}]"))
					{
						if (0 == column) { title = page?.Identifier ?? ""; continue; }
						ControlMatrixCell control = CreateCellControl(page, title);
						if (null != control)
						{
							control.View = view;
							// Editing a cell writes it through WriteCell, which then rebuilds this
							// whole row.
							control.On_WriteCell = (sender, changed) => WriteCell(view, changed);
							view.DisplayPageControl(control);
						}
					}
				}
			}
		}

		public void On_RefreshCategories(VelnefenSTControl view)
		{
			UpdateCategories(view);
		}

		public void On_ExportLogger(VelnefenSTControl view, int startIndex, int endIndex, string fileName, string separator, Handler_SetInteger signalLoggerIndex)
		{
			// The view's "[TAB]" entry becomes a tab character; any other separator text is used
			// as is. records is null when there is no device or the export fails.
			List<string> records = Device?.ExportLoggerRecords(startIndex, endIndex, ("[TAB]" == separator) ? "\t" : separator, signalLoggerIndex);
			if (Report(null != records, "Export logger"))
			{
				// Written only on success; File.WriteAllLines replaces an existing file, and its
				// exceptions are not caught here.
				System.IO.File.WriteAllLines(fileName, records);
			}
		}

		public void On_SelectLogger(VelnefenSTControl view, int index)
		{
			Report(Device?.SelectLoggerIndex(index) ?? false, $"Select logger record #{index}");
		}

		public void On_ReadWMBus(VelnefenSTControl view)
		{
			// Runs only when Device is a VelnefenST2 or a type derived from it; otherwise nothing
			// is done and nothing is logged. The keys are shown only after a successful read.
			if (Device is VelnefenST2 device && Report(device.ReadWMBus(), "Read wM-Bus keys"))
			{
				view.DisplayWMBusInitialVector(Byte.ToHex(device.WMBus.InitialVector));
				view.DisplayWMBusKey(Byte.ToHex(device.WMBus.Key));
				view.DisplayWMBusSalt(Byte.ToHex(device.WMBus.Salt));
			}
		}

		public void On_ReadLoRa(VelnefenSTControl view)
		{
			if (Device is VelnefenST2 device && Report(device.ReadLoRa(), "Read LoRa keys"))
			{
				view.DisplayLoRaAppEUI(Byte.ToHex(device.LoRa.AppEUI));
				view.DisplayLoRaDevEUI(Byte.ToHex(device.LoRa.DevEUI));
				view.DisplayLoRaAppKey(Byte.ToHex(device.LoRa.AppKey));
				view.DisplayLoRaDevAddr(Byte.ToHex(device.LoRa.DevAddr));
				view.DisplayLoRaAppSKey(Byte.ToHex(device.LoRa.AppSKey));
				view.DisplayLoRaNwkSKey(Byte.ToHex(device.LoRa.NwkSKey));
			}
		}

		/// <summary>Writes one key given as hex bytes ("00 11 ...").</summary>
		public void On_WriteWMBus(VelnefenSTControl view, string value, EnumWMBus attribute)
		{
			if (Device is VelnefenST2 device)
			{
				// The text is turned into bytes by Binary.HexToArray before it is wrapped for the
				// device.
				Report(device.WriteWMBus(attribute, Byte.Array(Binary.HexToArray(value))), $"Write wM-Bus {attribute}");
			}
		}

		public void On_WriteLoRa(VelnefenSTControl view, string value, EnumLora attribute)
		{
			if (Device is VelnefenST2 device)
			{
				Report(device.WriteLoRa(attribute, Byte.Array(Binary.HexToArray(value))), $"Write LoRa {attribute}");
			}
		}

		public void On_SetScratchpad(VelnefenSTControl view, string text)
		{
			if (null != Device)
			{
				// The one-argument SetScratchpad runs first, and its result is passed with the
				// text to the two-argument overload, whose result is reported. Device info is then
				// read again so the view shows the stored text.
				Report(Device.SetScratchpad(Device.SetScratchpad(text), text), "Set scratchpad");
				ReadDeviceInfo(view);
			}
		}

		public void On_SetMBusPrimaryAddress(VelnefenSTControl view, byte value)
		{
			if (null != Device)
			{
				// The device's current address from GetAddress, cast to byte, is passed together
				// with the new value.
				Report(Device.SetPrimaryAddress((byte)Device.GetAddress(), value), $"Set primary address {value}");
				ReadDeviceInfo(view);
			}
		}

		public void On_SetMBusSecondaryAddress(VelnefenSTControl view, uint value)
		{
			if (null != Device)
			{
				Report(Device.SetSecondaryAddress(value), $"Set secondary address {value}");
				ReadDeviceInfo(view);
			}
		}

		/// <summary>Addresses the device from now on as chosen; secondary addressing selects it first.</summary>
		public void OnSetAddressing(VelnefenSTControl view, MBus.EnumConnectionType addressing)
		{
			if (null != Device)
			{
				// Secondary addressing needs a selection on the bus. The other modes only change
				// Device.Addressing, with no bus traffic, and the following read shows the result.
				if (MBus.EnumConnectionType.Secondary == addressing)
				{
					Report(Device.SelectDevice(), "Select device by secondary address");
				}
				else
				{
					Device.Addressing = addressing;
				}
				ReadDeviceInfo(view);
			}
		}

		public void On_RefreshDongleState(VelnefenSTControl view)
		{
			if (null != Device)
			{
				// The result of ReadDongleInfo is not checked; whatever issuer and office it
				// yields are shown.
				Device.ReadDongleInfo(out string issuer, out string office);
				view.SetDongleInfo(issuer, office);
			}
		}

		public void On_UnlockDevice(VelnefenSTControl view, byte[] password)
		{
			Report(Device?.RemoveSealLock(Byte.Array(password)) ?? false, "Reset broken seal alarm");
		}

		public void On_CounterReset(VelnefenSTControl view)
		{
			Report(Device?.DoCounterReset() ?? false, "Counter reset");
		}

		/// <summary>
		/// Sets the calibration seal, only for the issuer of the dongle plugged in (three letters);
		/// the device is taken to Production for it and back to Service afterwards.
		/// </summary>
		public void On_SetCalibration(VelnefenSTControl view, string issuer, int calibrationYear, byte period, byte[] password)
		{
			if (null != Device)
			{
				Device.ReadDongleInfo(out string dongleIssuer, out string office);
				// The issuer must be exactly three characters long and equal the dongle's issuer
				// by ordinal, case-sensitive comparison; for example "ABC" against "abc" is
				// refused. Production needs the current level, so that level is read first.
				if (3 == dongleIssuer.Length && dongleIssuer == issuer)
				{
					bool success = Device.ReadAccessLevel(out PageTypeDefinition.EnumLockLevel level) && Device.SetAccessLevelProduction(level);
					Report(success && Device.SetCalibration(calibrationYear, period, issuer), "Set calibration seal");
					// The return to Service runs even when the earlier steps failed, and the lock
					// level is then shown.
					DisplayAccessLevel(view, Device.SetAccessLevelService(), "Set lock level Service");
					if (Device.ReadSealYear(out string sealYear)) { view.DisplaySealYear(sealYear); }
				}
				else
				{
					LogError?.Invoke("Set calibration seal refused: no dongle of this issuer is plugged in.", MethodBase.GetCurrentMethod(), Thread.CurrentThread);
				}
			}
		}

		public void On_SetLockLevelUser(VelnefenSTControl view)
		{
			if (null != Device) { DisplayAccessLevel(view, Device.SetAccessLevelUser(), "Set lock level User"); }
		}

		public void On_SetLockLevelService(VelnefenSTControl view)
		{
			if (null != Device) { DisplayAccessLevel(view, Device.SetAccessLevelService(), "Set lock level Service"); }
		}

		public void On_SetLockLevelProgram(VelnefenSTControl view)
		{
			// Program, like Production below, needs the current level. If that level cannot be
			// read, no change is attempted and the failure is logged.
			if (null != Device) { DisplayAccessLevel(view, Device.ReadAccessLevel(out PageTypeDefinition.EnumLockLevel level) && Device.SetAccessLevelProgram(level), "Set lock level Program"); }
		}

		public void On_SetLockLevelProduction(VelnefenSTControl view)
		{
			if (null != Device) { DisplayAccessLevel(view, Device.ReadAccessLevel(out PageTypeDefinition.EnumLockLevel level) && Device.SetAccessLevelProduction(level), "Set lock level Production"); }
		}

		public void On_SetStandardTelegram(VelnefenSTControl view)
		{
			Report(Device?.SetStandardTelegram() ?? false, "Set standard telegram");
		}

		public void On_SetServiceTelegram(VelnefenSTControl view)
		{
			Report(Device?.SetServiceTelegram() ?? false, "Set service telegram");
		}

		public void On_SetShortTelegram(VelnefenSTControl view)
		{
			Report(Device?.SetShortTelegram() ?? false, "Set short telegram");
		}

		public void On_ReqUD2(VelnefenSTControl view)
		{
			string[] rows = null;
			string binary = null;
			// Rows and binary are shown only after a successful request.
			if (Report(Device?.RequestUD2(out rows, out binary) ?? false, "REQ_UD2"))
			{
				view.DisplayRequestUD2Data(rows, binary);
			}
		}

		public void On_GetStateInfo(VelnefenSTControl view)
		{
			// With no Device, the device part of the text is empty.
			view.DisplayStateInfo($"Device\n{Device?.GetDebugInfo(2, 20)}\nView\n{view.GetDebugInfo(2, 20)}");
		}

		public void On_GetDebugInfo(VelnefenSTControl view)
		{
			view.DisplayDebugInfo($"{Device?.DumpCommands()}\n{Connection?.GetDebugInfo(2, 20)}");
		}

		public void On_DisposeRequests()
		{
			Device?.DisposeRequests();
		}

		#endregion View events
	}
}
