/*
 * Lists the loaded device drivers from a host-supplied DeviceDriverList; the host fills the list
 * and calls DisplayDeviceList and updateLanguage. Reload only raises ReloadDeviceDrivers and
 * leaves the rescan and redraw to its handler. A double click opens a DeviceDriverDetails dialog
 * for the PluginInfo stored on the row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AMBUSWinIILanguage;

namespace DeviceDriver
{
	/// <summary>
	/// Lists every loaded device driver (Settings > Plugin). Reload asks the manager to scan the
	/// plugin folder again; a double click opens the details of a driver.
	/// </summary>
	public class DeviceDriverListForm : Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ListView livDrivers;
		private System.Windows.Forms.ColumnHeader cmhDeviceName;
		private System.Windows.Forms.ColumnHeader cmhDeviceDescription;
		private System.Windows.Forms.ColumnHeader cmhManufacturer;
		private System.Windows.Forms.ColumnHeader cmhVersionByte;
		private System.Windows.Forms.ColumnHeader cmhFileName;
		private System.Windows.Forms.ColumnHeader cmhFileVersion;
		private System.Windows.Forms.Button btnReload;
		private System.Windows.Forms.Button btnClose;

		public event ReloadDeviceDriversHandler ReloadDeviceDrivers;

		public List<PluginInfo> DeviceDriverList { get; set; }

		public DeviceDriverListForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Rebuilds the rows from DeviceDriverList.
		/// </summary>
		public void DisplayDeviceDriverList()
		{
			// Rows are replaced wholesale, and a null list leaves the grid empty.
			livDrivers.Items.Clear();
			if (DeviceDriverList != null)
			{
				foreach (PluginInfo plugin in DeviceDriverList)
				{
					ListViewItem livRow = new ListViewItem(plugin.DeviceName);
					livRow.SubItems.Add(plugin.DeviceDescription);
					livRow.SubItems.Add(plugin.ManufacturerCode);
					// All VersionBytes are joined with semicolons so several values fit in one
					// cell.
					livRow.SubItems.Add(string.Join(";", plugin.VersionBytes));
					// FileInfo.Name strips the folder and leaves only the DLL's file name.
					livRow.SubItems.Add(new System.IO.FileInfo(plugin.DLLName).Name);
					livRow.SubItems.Add(plugin.DLLVersion.ToString());
					// Tag keeps the PluginInfo so the double-click handler can open its details
					// without looking it up again.
					livRow.Tag = plugin;
					livDrivers.Items.Add(livRow);
				}
			}
		}

		public void updateLanguage()
		{
			ResourceFormatter rm = ResourceFormatter.CreateInstance();
			this.Text = rm.getString("plugin");
			this.cmhDeviceName.Text = rm.getString("devicename");
			this.cmhDeviceDescription.Text = rm.getString("devicedescription");
			this.cmhManufacturer.Text = rm.getString("manufacturercode");
			this.cmhVersionByte.Text = rm.getString("versionbyte");
			this.cmhFileName.Text = rm.getString("filename");
			this.cmhFileVersion.Text = rm.getString("fileversion");
			this.btnClose.Text = rm.getString("close");
		}

		private void btnReload_Click(object sender, System.EventArgs e)
		{
			// The form does not rebuild its rows here; for the grid to change, the handler has to
			// refresh DeviceDriverList and call DisplayDeviceList.
			if (ReloadDeviceDrivers != null)
			{
				ReloadDeviceDrivers();
			}
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void livDrivers_DoubleClick(object sender, System.EventArgs e)
		{
			// A double click that leaves no row selected opens no dialog.
			if (livDrivers.SelectedItems.Count > 0)
			{
				DeviceDriverDetails srf = new DeviceDriverDetails((PluginInfo)livDrivers.SelectedItems[0].Tag);
				srf.ShowDialog();
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.livDrivers = new System.Windows.Forms.ListView();
			this.cmhDeviceName = new System.Windows.Forms.ColumnHeader();
			this.cmhDeviceDescription = new System.Windows.Forms.ColumnHeader();
			this.cmhManufacturer = new System.Windows.Forms.ColumnHeader();
			this.cmhVersionByte = new System.Windows.Forms.ColumnHeader();
			this.cmhFileName = new System.Windows.Forms.ColumnHeader();
			this.cmhFileVersion = new System.Windows.Forms.ColumnHeader();
			this.btnReload = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.livDrivers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.livDrivers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.cmhDeviceName, this.cmhDeviceDescription, this.cmhManufacturer, this.cmhVersionByte, this.cmhFileName, this.cmhFileVersion});
			this.livDrivers.FullRowSelect = true;
			this.livDrivers.GridLines = true;
			this.livDrivers.HideSelection = false;
			this.livDrivers.Location = new System.Drawing.Point(8, 8);
			this.livDrivers.MultiSelect = false;
			this.livDrivers.Name = "livDrivers";
			this.livDrivers.Size = new System.Drawing.Size(616, 200);
			this.livDrivers.TabIndex = 0;
			this.livDrivers.View = System.Windows.Forms.View.Details;
			this.livDrivers.DoubleClick += new System.EventHandler(this.livDrivers_DoubleClick);
			this.cmhDeviceName.Text = "cmhDeviceName";
			this.cmhDeviceName.Width = 110;
			this.cmhDeviceDescription.Text = "cmhDeviceDescription";
			this.cmhDeviceDescription.Width = 150;
			this.cmhManufacturer.Text = "cmhManufacturer";
			this.cmhManufacturer.Width = 80;
			this.cmhVersionByte.Text = "cmhVersionByte";
			this.cmhVersionByte.Width = 80;
			this.cmhFileName.Text = "cmhFileName";
			this.cmhFileName.Width = 110;
			this.cmhFileVersion.Text = "cmhFileVersion";
			this.cmhFileVersion.Width = 80;
			this.btnReload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnReload.Location = new System.Drawing.Point(8, 216);
			this.btnReload.Name = "btnReload";
			this.btnReload.Size = new System.Drawing.Size(80, 23);
			this.btnReload.TabIndex = 1;
			// There is no resource string for reloading, so the caption is fixed.
			this.btnReload.Text = "Reload";
			this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.Location = new System.Drawing.Point(544, 216);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(80, 23);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "btnClose";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(632, 247);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnReload);
			this.Controls.Add(this.livDrivers);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceDriverListForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DeviceDriverListForm";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
