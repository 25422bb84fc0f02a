/*
 * Displays a host-owned list of DeviceData as a details grid and passes every action back to the
 * host through events instead of acting on the data itself. The host assigns Devices and then
 * calls Refresh or displayDeviceList, and the control only reads that list. Loading and saving are
 * handed off: the menu picks a file name and the handler does the work, and after a load the grid
 * is redrawn. A row click reports only an index, which the host maps back into Devices.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AMBUSWinIILanguage;

namespace Device
{
    /// <summary>
    /// Shows the meters found by the search, one row per DeviceData in list order. A click on a
    /// row raises On_DeviceSelected with its index; the context menu loads or saves the list as XML.
    /// </summary>
    public class DeviceListCtrl : UserControl
    {
        #region Fields
            private System.ComponentModel.IContainer components = null;
            private System.Windows.Forms.ListView livDevices;
            private System.Windows.Forms.ColumnHeader cmhDeviceName;
            private System.Windows.Forms.ColumnHeader cmhPrimaryAddress;
            private System.Windows.Forms.ColumnHeader cmhSecondaryAddress;
            private System.Windows.Forms.ColumnHeader cmhManufacturer;
            private System.Windows.Forms.ColumnHeader cmhVersion;
            /// <summary>
            /// Attached to the grid as its context menu, so Load and Save appear on a right click
            /// over the rows.
            /// </summary>
            private System.Windows.Forms.ContextMenu ctmDeviceList;
            private System.Windows.Forms.MenuItem mniLoad;
            private System.Windows.Forms.MenuItem mniSave;
        #endregion

        /// <summary>
        /// Raised with the file name chosen in the open dialog. Refresh runs straight after the
        /// handler returns, so whatever the handler puts into Devices is shown.
        /// </summary>
        public event DeviceListHandle On_LoadDeviceList;
        public event DeviceListHandle On_SaveDeviceList;
        /// <summary>
        /// Carries the index of the clicked row. It equals the position in Devices because rows are
        /// added in list order and no sorting is set on the grid.
        /// </summary>
        public event DeviceChangedHandle On_DeviceSelected;

        #region Constructor
            public DeviceListCtrl()
            {
                InitializeComponent();
            }
        #endregion

        /// <summary>
        /// Only the reference is stored, so later changes to the list appear only after Refresh or
        /// displayDeviceList runs again.
        /// </summary>
        public List<DeviceData> Devices { get; set; }

        /// <summary>
        /// Rebuilds the rows from Devices before painting.
        /// </summary>
        public override void Refresh()
        {
            // Passing null drops any row selection on every refresh.
            displayDeviceList(null);
            base.Refresh();
        }

        /// <summary>
        /// Rebuilds the rows and selects the given device, if it is in the list.
        /// </summary>
        public void displayDeviceList(DeviceData dvdSelected)
        {
            // BeginUpdate and EndUpdate suppress repainting while all rows are cleared and added
            // again, so the grid draws once.
            this.livDevices.BeginUpdate();
            this.livDevices.Items.Clear();
            // A null Devices leaves the grid empty instead of throwing.
            if (this.Devices != null)
            {
                foreach (DeviceData dvdDevice in this.Devices)
                {
                    ListViewItem livRow = new ListViewItem(dvdDevice.DeviceName);
                    // Sub-items must follow the column order set in InitializeComponent: name,
                    // primary address, secondary address, manufacturer, version.
                    livRow.SubItems.Add(dvdDevice.PrimaryAddress.ToString());
                    livRow.SubItems.Add(dvdDevice.SecondaryAddress.ToString());
                    livRow.SubItems.Add(dvdDevice.ManufacturerCode);
                    livRow.SubItems.Add(dvdDevice.Version);
                    // Compared with ==, so a null argument selects no row.
                    livRow.Selected = (dvdDevice == dvdSelected);
                    this.livDevices.Items.Add(livRow);
                }
            }
            this.livDevices.EndUpdate();
        }

        /// <summary>
        /// Only the column headers are translated here; the menu captions stay fixed.
        /// </summary>
        public void updateLanguage()
        {
            ResourceFormatter rm = ResourceFormatter.CreateInstance();
            this.cmhDeviceName.Text = rm.getString("devicename");
            this.cmhPrimaryAddress.Text = rm.getString("primaddress");
            this.cmhSecondaryAddress.Text = rm.getString("secaddress");
            this.cmhManufacturer.Text = rm.getString("manufacturercode");
            this.cmhVersion.Text = rm.getString("versionbyte");
        }

        #region Events
        private void livDevices_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so SelectedIndices holds at most one entry; a click with nothing
            // selected, or with no subscriber, raises nothing.
            if (this.livDevices.SelectedIndices.Count > 0 && On_DeviceSelected != null)
            {
                On_DeviceSelected(this.livDevices.SelectedIndices[0]);
            }
        }

        private void mniLoad_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlgOpenFile = new OpenFileDialog();
            dlgOpenFile.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            // Cancelling the dialog, or having no load handler, leaves the grid as it is.
            if (dlgOpenFile.ShowDialog() == DialogResult.OK && On_LoadDeviceList != null)
            {
                On_LoadDeviceList(dlgOpenFile.FileName);
                // Rebuilds the grid from whatever Devices holds after the handler ran, and drops
                // the selection.
                this.Refresh();
            }
        }

        private void mniSave_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlgSaveFile = new SaveFileDialog();
            dlgSaveFile.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            // A save is not followed by a redraw.
            if (dlgSaveFile.ShowDialog() == DialogResult.OK && On_SaveDeviceList != null)
            {
                On_SaveDeviceList(dlgSaveFile.FileName);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.livDevices = new System.Windows.Forms.ListView();
            this.cmhDeviceName = new System.Windows.Forms.ColumnHeader();
            this.cmhPrimaryAddress = new System.Windows.Forms.ColumnHeader();
            this.cmhSecondaryAddress = new System.Windows.Forms.ColumnHeader();
            this.cmhManufacturer = new System.Windows.Forms.ColumnHeader();
            this.cmhVersion = new System.Windows.Forms.ColumnHeader();
            this.ctmDeviceList = new System.Windows.Forms.ContextMenu();
            this.mniLoad = new System.Windows.Forms.MenuItem();
            this.mniSave = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // livDevices
            // 
            this.livDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.cmhDeviceName, this.cmhPrimaryAddress, this.cmhSecondaryAddress, this.cmhManufacturer, this.cmhVersion});
            this.livDevices.ContextMenu = this.ctmDeviceList;
            this.livDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.livDevices.FullRowSelect = true;
            this.livDevices.GridLines = true;
            this.livDevices.HideSelection = false;
            this.livDevices.MultiSelect = false;
            this.livDevices.Name = "livDevices";
            this.livDevices.TabIndex = 0;
            this.livDevices.View = System.Windows.Forms.View.Details;
            this.livDevices.Click += new System.EventHandler(this.livDevices_Click);
            this.cmhDeviceName.Width = 90;
            this.cmhPrimaryAddress.Width = 50;
            this.cmhSecondaryAddress.Width = 70;
            this.cmhManufacturer.Width = 50;
            this.cmhVersion.Width = 50;
            // 
            // ctmDeviceList
            // 
            this.ctmDeviceList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.mniLoad, this.mniSave });
            // There are no resource strings for these two items, so the captions are fixed.
            this.mniLoad.Text = "Load device list...";
            this.mniLoad.Click += new System.EventHandler(this.mniLoad_Click);
            this.mniSave.Text = "Save device list...";
            this.mniSave.Click += new System.EventHandler(this.mniSave_Click);
            // 
            // DeviceListCtrl
            // 
            this.Controls.Add(this.livDevices);
            this.Name = "DeviceListCtrl";
            this.Size = new System.Drawing.Size(320, 284);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
