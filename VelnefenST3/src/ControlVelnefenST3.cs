/*
 * Hosts one VelnefenSTControl view in a plugin panel and forwards the view's user events to a
 * VelnefenSTController. The first call to Initialize creates the controller and subscribes its
 * handlers to the view's events. Every call to Initialize then rebinds the log delegates and sets
 * up the controller for the chosen connection type. connect opens the connection and, if that
 * succeeds, reads device info and fills the view on a separate thread. Initialize must run before
 * connect; until then Controller is null and connect does nothing.
 */
using BaseLibrary;
using VelnefenLibrary;
using PluginInterface;
using System;
using System.Windows.Forms;

namespace VelnefenST3
{
	/// <summary>
	/// Plugin panel that hosts the VelnefenST view and routes its events to a VelnefenSTController.
	/// </summary>
	public class ControlVelnefenST3 : PluginControl
	{
		/// <summary>
		/// Null until the first Initialize call; the null-conditional calls below depend on this.
		/// </summary>
		private VelnefenSTController Controller;
		private System.ComponentModel.IContainer components;
		private VelnefenSTControl uiVelnefenSTControl;

		public ControlVelnefenST3()
		{
			InitializeComponent();
		}

		//  ----- ABSTRACT METHODS ------------------------------------------------------------------------------------------------------------------
		public override void Initialize(int category, int connectionType, string portName, int baudRate, int timeoutOffset, int primaryAddress, 
									int secondaryAddress, string deviceType, string manufacturerCode)
		{
			// Subscribing only on the first call keeps each handler attached once. A second
			// subscription would make every view event run its controller handler twice.
			if (Controller == null)
			{
				Controller = new VelnefenSTController(uiVelnefenSTControl);

				// Register UI callback methods
				uiVelnefenSTControl.On_SelectCategory += new VelnefenSTControl.DelegateByteParameter(Controller.On_UpdateCategory);
				uiVelnefenSTControl.On_Shutdown += new Action(Controller.On_Shutdown);
				uiVelnefenSTControl.On_ReadDeviceInfo += new Action<VelnefenSTControl>(Controller.On_ReadDeviceInfo);

				// --- Category ---
				uiVelnefenSTControl.On_RefreshCategories += new Action<VelnefenSTControl>(Controller.On_RefreshCategories);
				uiVelnefenSTControl.On_ExportLogger += new VelnefenSTControl.DelegateExportLogger(Controller.On_ExportLogger);
				uiVelnefenSTControl.On_SelectLogger += new VelnefenSTControl.DelegateIntParameter(Controller.On_SelectLogger);

				// --- WMBus / LoRa ---
				uiVelnefenSTControl.On_ReadWMBus += new Action<VelnefenSTControl>(Controller.On_ReadWMBus);
				uiVelnefenSTControl.On_ReadLoRa += new Action<VelnefenSTControl>(Controller.On_ReadLoRa);
				uiVelnefenSTControl.On_WriteWMBus += new VelnefenSTControl.DelegateWriteWMBus(Controller.On_WriteWMBus);
				uiVelnefenSTControl.On_WriteLoRa += new VelnefenSTControl.DelegateWriteLoRa(Controller.On_WriteLoRa);
				uiVelnefenSTControl.On_SetScratchpad += new VelnefenSTControl.DelegateSetText(Controller.On_SetScratchpad);
				uiVelnefenSTControl.On_SetMBusPrimaryAddress += new VelnefenSTControl.DelegateByteParameter(Controller.On_SetMBusPrimaryAddress);
				uiVelnefenSTControl.On_SetMBusSecondaryAddress += new VelnefenSTControl.DelegateUIntParameter(Controller.On_SetMBusSecondaryAddress);
				uiVelnefenSTControl.On_SetAddressing += new VelnefenSTControl.DelegateSetAdressing(Controller.OnSetAddressing);

				// --- Configuration ---
				uiVelnefenSTControl.On_RefreshDongleState += new Action<VelnefenSTControl>(Controller.On_RefreshDongleState);
				uiVelnefenSTControl.On_SetCalibration += new VelnefenSTControl.DelegateSetCalibration(Controller.On_SetCalibration);
				uiVelnefenSTControl.On_SetLockLevelUser += new Action<VelnefenSTControl>(Controller.On_SetLockLevelUser);
				uiVelnefenSTControl.On_SetLockLevelService += new Action<VelnefenSTControl>(Controller.On_SetLockLevelService);
				uiVelnefenSTControl.On_SetLockLevelProgram += new Action<VelnefenSTControl>(Controller.On_SetLockLevelProgram);
				uiVelnefenSTControl.On_SetLockLevelProduction += new Action<VelnefenSTControl>(Controller.On_SetLockLevelProduction);

				// --- Debug ---
				uiVelnefenSTControl.On_SetStandardTelegram += new Action<VelnefenSTControl>(Controller.On_SetStandardTelegram);
				uiVelnefenSTControl.On_SetServiceTelegram += new Action<VelnefenSTControl>(Controller.On_SetServiceTelegram);
				uiVelnefenSTControl.On_SetShortTelegram += new Action<VelnefenSTControl>(Controller.On_SetShortTelegram);
				uiVelnefenSTControl.On_ReqUD2 += new Action<VelnefenSTControl>(Controller.On_ReqUD2);
				uiVelnefenSTControl.On_GetStateInfo += new Action<VelnefenSTControl>(Controller.On_GetStateInfo);
			}

			// These calls sit outside the null check, so the log targets are set again on every
			// Initialize, including repeated ones.
			Controller.SetLogDelegates(new LogDelegates.Information(uiVelnefenSTControl.On_LogInfo),
									   new LogDelegates.Method(uiVelnefenSTControl.On_LogMethod),
									   new LogDelegates.Error(uiVelnefenSTControl.On_LogError),
									   new LogDelegates.Exception(uiVelnefenSTControl.On_LogException),
									   new LogDelegates.Binary(uiVelnefenSTControl.On_LogBinary));

			// The serial-level log callbacks go to the same view methods as the controller's own
			// log, so both streams appear in one place.
			Controller.SetCallbacksLogSerial(new LogDelegates.Information(uiVelnefenSTControl.On_LogInfo),
											 new LogDelegates.Method(uiVelnefenSTControl.On_LogMethod),
											 new LogDelegates.Error(uiVelnefenSTControl.On_LogError),
											 new LogDelegates.Exception(uiVelnefenSTControl.On_LogException),
											 new LogDelegates.Binary(uiVelnefenSTControl.On_LogBinary));

			// Type 1 sends the primary address cast to byte. In the default unchecked context 300
			// would become 44. Type 2 sends the secondary address instead. Any other value,
			// including 0, uses a plain serial connection with no address.
			switch (connectionType)
			{
				case 1:		// LOCAL M-BUS
					Controller.Initialize(portName, baudRate, (byte)primaryAddress);
					break;
				case 2:		// M-BUS OVER RADIO
					Controller.Initialize(portName, baudRate, secondaryAddress);
					break;
				default:	// LOCAL SERIAL
					Controller.Initialize(portName, baudRate);
					break;
			}
		}

		//  ------ YOUR METHODS ---------------------------------------------------------------------------------------------------------------------
		public override void connect()
		{
			// The ?? false treats a missing controller as a failed connection, so nothing below
			// runs before Initialize.
			if (Controller?.Connect() ?? false)
			{
				// Device info is read on the calling thread before the background initialization
				// starts.
				Controller?.ReadDeviceInfo(uiVelnefenSTControl);
				InitializeControlAsynchron();
			}
		}

		public override void disconnect()
		{ }

		public override void cultureChanged()
		{ }

		/// <summary>
		/// Starts a new thread on every call and returns at once; the caller gets no signal when
		/// the controller has finished.
		/// </summary>
		public void InitializeControlAsynchron()
		{
			new System.Threading.Thread(new System.Threading.ThreadStart(ThreadEntryPoint_InitializeControl)).Start();
		}

		/// <summary>
		/// Uses the same fire-and-forget thread pattern as InitializeControlAsynchron, with the
		/// category update as its work.
		/// </summary>
		public void UpdateCategoriesAsynchron()
		{
			new System.Threading.Thread(new System.Threading.ThreadStart(ThreadEntryPoint_UpdateCategories)).Start();
		}

		/// <summary>
		/// Uses the same fire-and-forget thread pattern, with the device info update as its work.
		/// </summary>
		public void UpdateDeviceInfoAsynchron()
		{
			new System.Threading.Thread(new System.Threading.ThreadStart(ThreadEntryPoint_UpdateDeviceInfo)).Start();
		}

		/// <summary>
		/// The thread entry points use ?. so that a null controller ends the thread without an
		/// exception.
		/// </summary>
		private void ThreadEntryPoint_InitializeControl()
		{
			Controller?.InitializeControl(uiVelnefenSTControl);
		}

		private void ThreadEntryPoint_UpdateCategories()
		{
			Controller?.UpdateCategories(uiVelnefenSTControl);
		}

		private void ThreadEntryPoint_UpdateDeviceInfo()
		{
			Controller?.UpdateDeviceInfo(uiVelnefenSTControl);
		}

		//  ------ RESSOURCES -----------------------------------------------------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// components is released only when disposing comes from user code; base.Dispose still
			// runs in both cases and disposes the child controls, including the view.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The view fills the panel and cannot shrink below 980 by 660, which matches the panel's
		/// own size. Logging in the view starts switched off.
		/// </summary>
		private void InitializeComponent()
		{
			this.uiVelnefenSTControl = new VelnefenLibrary.VelnefenSTControl();
			this.SuspendLayout();
			this.uiVelnefenSTControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.uiVelnefenSTControl.Location = new System.Drawing.Point(0, 0);
			this.uiVelnefenSTControl.LogIsActive = false;
			this.uiVelnefenSTControl.MinimumSize = new System.Drawing.Size(980, 660);
			this.uiVelnefenSTControl.Name = "uiVelnefenSTControl";
			this.uiVelnefenSTControl.Size = new System.Drawing.Size(980, 660);
			this.uiVelnefenSTControl.TabIndex = 0;
			// 
			// ControlVelnefenST3
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.uiVelnefenSTControl);
			this.Name = "ControlVelnefenST3";
			this.Size = new System.Drawing.Size(980, 660);
			this.ResumeLayout(false);

		}
	}
}
