/*
 * Shows a details window for one plugin. The constructor first builds the controls in
 * InitializeComponent. It then fills the left-hand captions with localized strings from
 * ResourceFormatter and the right-hand labels with values from the given PluginInfo. The only
 * event handler is the close button, which closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AMBUSWinIILanguage;

namespace DeviceDriver
{
	public class DeviceDriverDetails : Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label lblDeviceName;
		private System.Windows.Forms.Label lblDeviceDescription;
		private System.Windows.Forms.Label lblManufacturer;
		private System.Windows.Forms.Label lblVersionByte;
		private System.Windows.Forms.Label lblFileName;
		private System.Windows.Forms.Label lblFileVersion;
		private System.Windows.Forms.Label lblActiveDeviceDescription;
		private System.Windows.Forms.Label lblActiveDeviceName;
		private System.Windows.Forms.Label lblActiveFileVersion;
		private System.Windows.Forms.Label lblActiveFileName;
		private System.Windows.Forms.Label lblActiveVersionByte;
		private System.Windows.Forms.Label lblActiveManufacturer;

		/// <summary>
		/// InitializeComponent has to run before the label assignments below, because every label
		/// field stays null until it creates them.
		/// </summary>
		public DeviceDriverDetails(PluginInfo pidActivePlugin)
		{
			//
			// Erforderlich f?r die Windows Form-Designerunterst?tzung
			//
			InitializeComponent();

			ResourceFormatter rm = ResourceFormatter.CreateInstance();
			string strVersionBytes="";
			// Appends each version byte followed by a semicolon, so bytes {1, 2, 3} first give
			// "1;2;3;".
			for(int i=0; i < pidActivePlugin.VersionBytes.Length; i++) strVersionBytes=strVersionBytes+pidActivePlugin.VersionBytes[i]+";";
			// Trims the trailing semicolon, turning "1;2;3;" into "1;2;3". The length check keeps
			// an empty array at "" so Remove is never called with index -1.
			if(strVersionBytes.Length > 0) strVersionBytes = strVersionBytes.Remove(strVersionBytes.Length-1,1);

			//Texte
			this.Text = rm.getString("plugininfos");
			this.lblDeviceName.Text = rm.getString("devicename");
			this.lblDeviceDescription.Text = rm.getString("devicedescription");
			this.lblManufacturer.Text = rm.getString("manufacturercode");
			this.lblVersionByte.Text = rm.getString("versionbyte");
			this.lblFileName.Text = rm.getString("filename");
			this.lblFileVersion.Text = rm.getString("fileversion");
			this.lblActiveDeviceName.Text = pidActivePlugin.DeviceName;
			this.lblActiveDeviceDescription.Text = pidActivePlugin.DeviceDescription;
			this.lblActiveManufacturer.Text = pidActivePlugin.ManufacturerCode;
			this.lblActiveVersionByte.Text = strVersionBytes;
			// FileInfo.Name keeps only the last path component of DLLName, so the label shows just
			// the file name and not its folder.
			this.lblActiveFileName.Text = new System.IO.FileInfo(pidActivePlugin.DLLName).Name;
			this.lblActiveFileVersion.Text = pidActivePlugin.DLLVersion.ToString();
			this.btnClose.Text = rm.getString("close");
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			//Have we been called from an Object.Dispose call)
			if(disposing)
			{
				// components is the designer container. It is null unless the designer added
				// non-visual components to it.
				if(this.components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode f?r die Designerunterst?tzung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor 
		/// ge?ndert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnClose = new System.Windows.Forms.Button();
			this.lblDeviceName = new System.Windows.Forms.Label();
			this.lblDeviceDescription = new System.Windows.Forms.Label();
			this.lblManufacturer = new System.Windows.Forms.Label();
			this.lblVersionByte = new System.Windows.Forms.Label();
			this.lblFileName = new System.Windows.Forms.Label();
			this.lblFileVersion = new System.Windows.Forms.Label();
			this.lblActiveFileVersion = new System.Windows.Forms.Label();
			this.lblActiveFileName = new System.Windows.Forms.Label();
			this.lblActiveVersionByte = new System.Windows.Forms.Label();
			this.lblActiveManufacturer = new System.Windows.Forms.Label();
			this.lblActiveDeviceDescription = new System.Windows.Forms.Label();
			this.lblActiveDeviceName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnClose.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.btnClose.Location = new System.Drawing.Point(366, 162);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(80, 23);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = "btnClose";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.lblDeviceName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDeviceName.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblDeviceName.Location = new System.Drawing.Point(8, 8);
			this.lblDeviceName.Name = "lblDeviceName";
			this.lblDeviceName.Size = new System.Drawing.Size(168, 24);
			this.lblDeviceName.TabIndex = 7;
			this.lblDeviceName.Text = "lblDeviceName";
			this.lblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblDeviceDescription.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDeviceDescription.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblDeviceDescription.Location = new System.Drawing.Point(8, 32);
			this.lblDeviceDescription.Name = "lblDeviceDescription";
			this.lblDeviceDescription.Size = new System.Drawing.Size(168, 24);
			this.lblDeviceDescription.TabIndex = 8;
			this.lblDeviceDescription.Text = "lblDeviceDescription";
			this.lblDeviceDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblManufacturer.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblManufacturer.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblManufacturer.Location = new System.Drawing.Point(8, 56);
			this.lblManufacturer.Name = "lblManufacturer";
			this.lblManufacturer.Size = new System.Drawing.Size(168, 24);
			this.lblManufacturer.TabIndex = 9;
			this.lblManufacturer.Text = "lblManufacturer";
			this.lblManufacturer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblVersionByte.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblVersionByte.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblVersionByte.Location = new System.Drawing.Point(8, 80);
			this.lblVersionByte.Name = "lblVersionByte";
			this.lblVersionByte.Size = new System.Drawing.Size(168, 24);
			this.lblVersionByte.TabIndex = 10;
			this.lblVersionByte.Text = "lblVersionByte";
			this.lblVersionByte.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblFileName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblFileName.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblFileName.Location = new System.Drawing.Point(8, 104);
			this.lblFileName.Name = "lblFileName";
			this.lblFileName.Size = new System.Drawing.Size(168, 24);
			this.lblFileName.TabIndex = 11;
			this.lblFileName.Text = "lblFileName";
			this.lblFileName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblFileVersion.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblFileVersion.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblFileVersion.Location = new System.Drawing.Point(8, 128);
			this.lblFileVersion.Name = "lblFileVersion";
			this.lblFileVersion.Size = new System.Drawing.Size(168, 24);
			this.lblFileVersion.TabIndex = 12;
			this.lblFileVersion.Text = "lblFileVersion";
			this.lblFileVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblActiveFileVersion.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblActiveFileVersion.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblActiveFileVersion.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblActiveFileVersion.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblActiveFileVersion.Location = new System.Drawing.Point(184, 128);
			this.lblActiveFileVersion.Name = "lblActiveFileVersion";
			this.lblActiveFileVersion.Size = new System.Drawing.Size(264, 24);
			this.lblActiveFileVersion.TabIndex = 6;
			this.lblActiveFileVersion.Text = "lblActiveFileVersion";
			this.lblActiveFileVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblActiveFileName.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblActiveFileName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblActiveFileName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblActiveFileName.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblActiveFileName.Location = new System.Drawing.Point(184, 104);
			this.lblActiveFileName.Name = "lblActiveFileName";
			this.lblActiveFileName.Size = new System.Drawing.Size(264, 24);
			this.lblActiveFileName.TabIndex = 5;
			this.lblActiveFileName.Text = "lblActiveFileName";
			this.lblActiveFileName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblActiveVersionByte.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblActiveVersionByte.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblActiveVersionByte.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblActiveVersionByte.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblActiveVersionByte.Location = new System.Drawing.Point(184, 80);
			this.lblActiveVersionByte.Name = "lblActiveVersionByte";
			this.lblActiveVersionByte.Size = new System.Drawing.Size(264, 24);
			this.lblActiveVersionByte.TabIndex = 4;
			this.lblActiveVersionByte.Text = "lblActiveVersionByte";
			this.lblActiveVersionByte.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblActiveManufacturer.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblActiveManufacturer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblActiveManufacturer.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblActiveManufacturer.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblActiveManufacturer.Location = new System.Drawing.Point(184, 56);
			this.lblActiveManufacturer.Name = "lblActiveManufacturer";
			this.lblActiveManufacturer.Size = new System.Drawing.Size(264, 24);
			this.lblActiveManufacturer.TabIndex = 3;
			this.lblActiveManufacturer.Text = "lblActiveManufacturer";
			this.lblActiveManufacturer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblActiveDeviceDescription.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblActiveDeviceDescription.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblActiveDeviceDescription.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblActiveDeviceDescription.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblActiveDeviceDescription.Location = new System.Drawing.Point(184, 32);
			this.lblActiveDeviceDescription.Name = "lblActiveDeviceDescription";
			this.lblActiveDeviceDescription.Size = new System.Drawing.Size(264, 24);
			this.lblActiveDeviceDescription.TabIndex = 2;
			this.lblActiveDeviceDescription.Text = "lblActiveDeviceDescription";
			this.lblActiveDeviceDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblActiveDeviceName.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblActiveDeviceName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblActiveDeviceName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblActiveDeviceName.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblActiveDeviceName.Location = new System.Drawing.Point(184, 8);
			this.lblActiveDeviceName.Name = "lblActiveDeviceName";
			this.lblActiveDeviceName.Size = new System.Drawing.Size(264, 24);
			this.lblActiveDeviceName.TabIndex = 1;
			this.lblActiveDeviceName.Text = "lblActiveDeviceName";
			this.lblActiveDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Green;
			this.ClientSize = new System.Drawing.Size(456, 196);
			this.Controls.Add(this.lblActiveFileVersion);
			this.Controls.Add(this.lblActiveFileName);
			this.Controls.Add(this.lblActiveVersionByte);
			this.Controls.Add(this.lblActiveManufacturer);
			this.Controls.Add(this.lblActiveDeviceDescription);
			this.Controls.Add(this.lblActiveDeviceName);
			this.Controls.Add(this.lblFileVersion);
			this.Controls.Add(this.lblFileName);
			this.Controls.Add(this.lblVersionByte);
			this.Controls.Add(this.lblManufacturer);
			this.Controls.Add(this.lblDeviceDescription);
			this.Controls.Add(this.lblDeviceName);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(1400, 220);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(0, 220);
			this.Name = "PluginDetails";
			this.ShowInTaskbar = false;
			this.Text = "PluginDetails";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
