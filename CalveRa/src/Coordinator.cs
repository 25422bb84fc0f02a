/*
 * Connects a UI view to a device controller and runs the controller's longer jobs off the caller's
 * thread. Initialize must come first: it creates the controller, routes each view event to a
 * controller handler and opens the chosen connection type. Connect then starts filling the view on
 * a new thread. The other async methods each start one more thread that works on the same View and
 * Controller pair.
 */
using BaseLibrary;
using VelnefenLibrary;

namespace CalveRa
{
    /// <summary>
    /// Binds one VelnefenSTControl view to a single VelnefenSTController, which is created on the first
    /// Initialize call. The device work then runs on background threads.
    /// </summary>
    public class Coordinator
    {
        #region Life cycle
        public Coordinator(VelnefenSTControl view)
        {
            View = view;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Returns true only when the selected connection overload succeeds; an unknown
        /// connectionType leaves the result false.
        /// </summary>
        public bool Initialize(int connectionType, string portName, int baudRate, int primaryAddress, int secondaryAddress)
        {
            bool initialized = false;

            // The controller is created and the events are subscribed only once, so calling
            // Initialize again does not attach each handler twice.
            if (Controller == null)
            {
                Controller = new VelnefenSTController(View);

                View.On_Shutdown                    += Controller.On_Shutdown;
                View.On_ReadDeviceInfo              += Controller.On_ReadDeviceInfo;
                View.On_SelectCategory              += Controller.On_UpdateCategory;
                View.On_RefreshCategories           += Controller.On_RefreshCategories;
                View.On_ExportLogger                += Controller.On_ExportLogger;
                View.On_SelectLogger                += Controller.On_SelectLogger;
                View.On_ReadWMBus                   += Controller.On_ReadWMBus;
                View.On_ReadLoRa                    += Controller.On_ReadLoRa;
                View.On_WriteWMBus                  += Controller.On_WriteWMBus;
                View.On_WriteLoRa                   += Controller.On_WriteLoRa;
                View.On_SetScratchpad               += Controller.On_SetScratchpad;
                View.On_SetMBusPrimaryAddress       += Controller.On_SetMBusPrimaryAddress;
                View.On_SetMBusSecondaryAddress     += Controller.On_SetMBusSecondaryAddress;
                View.On_SetAddressing               += Controller.OnSetAddressing;
                View.On_RefreshDongleState          += Controller.On_RefreshDongleState;
                View.On_UnlockDevice                += Controller.On_UnlockDevice;
                View.On_CounterReset                += Controller.On_CounterReset;
                View.On_SetCalibration              += Controller.On_SetCalibration;
                View.On_SetLockLevelUser            += Controller.On_SetLockLevelUser;
                View.On_SetLockLevelService         += Controller.On_SetLockLevelService;
                View.On_SetLockLevelProgram         += Controller.On_SetLockLevelProgram;
                View.On_SetLockLevelProduction      += Controller.On_SetLockLevelProduction;
                View.On_SetStandardTelegram         += Controller.On_SetStandardTelegram;
                View.On_SetServiceTelegram          += Controller.On_SetServiceTelegram;
                View.On_SetShortTelegram            += Controller.On_SetShortTelegram;
                View.On_ReqUD2                      += Controller.On_ReqUD2;
                View.On_GetStateInfo                += Controller.On_GetStateInfo;
                View.On_GetDebugInfo                += Controller.On_GetDebugInfo;
                View.On_DisposeRequests             += Controller.On_DisposeRequests;
            }

            // This runs on every call, so a repeated Initialize sets the log handlers again on the
            // existing controller.
            Controller.SetLogHandler(View.On_LogInfo, View.On_LogError, View.On_LogException, null, null);

            // The int is cast straight to DongleType, and a value that matches none of the three
            // cases falls through with no call made.
            switch ((DongleType)connectionType)
            {
                case DongleType.OptolinkUSB:
                    initialized = Controller.Initialize(portName, baudRate);
                    break;
                case DongleType.WarmTransferUsbAddress:
                    // The int-to-byte cast keeps only the low 8 bits in the default unchecked
                    // context, so 300 becomes 44.
                    initialized = Controller.Initialize(portName, baudRate, (byte)primaryAddress);
                    break;
                case DongleType.IRDAOverCOM:
                    initialized = Controller.Initialize(portName, baudRate, secondaryAddress);
                    break;
            }

            return initialized;
        }

        public void Connect()
        {
            // The null-conditional call yields null when Initialize has not run, and comparing
            // with true treats that as a failed connect.
            if (Controller?.Connect() == true)
            {
                InitializeControlAsynchron();
            }
        }

        public void Disconnect()
        {

        }

        public void CultureChanged()
        {

        }

        /// <summary>
        /// Each call starts a new, unjoined thread, and nothing here orders or limits concurrent
        /// runs. Threads made this way are foreground by default, so process exit waits for them.
        /// </summary>
        public void InitializeControlAsynchron()
        {
            new System.Threading.Thread(ThreadEntryPoint_InitializeControl).Start();
        }

        public void UpdateCategoriesAsynchron()
        {
            new System.Threading.Thread(ThreadEntryPoint_UpdateCategories).Start();
        }

        public void UpdateDeviceInfoAsynchron()
        {
            new System.Threading.Thread(ThreadEntryPoint_UpdateDeviceInfo).Start();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Controller can only be null here if Initialize never ran, and then the thread ends
        /// without doing anything.
        /// </summary>
        private void ThreadEntryPoint_InitializeControl()
        {
            Controller?.InitializeControl(View);
        }

        private void ThreadEntryPoint_UpdateCategories()
        {
            Controller?.UpdateCategories(View);
        }

        private void ThreadEntryPoint_UpdateDeviceInfo()
        {
            Controller?.UpdateDeviceInfo(View);
        }
        #endregion

        #region Fields
        /// <summary>
        /// Stays null until the first Initialize call and is never replaced after that.
        /// </summary>
        private VelnefenSTController Controller;
        private VelnefenSTControl    View;
        #endregion
    }
}
