/*
 * Provides a small status strip showing a caption and a coloured state label: gray for not
 * connected, green for connected and red for error. Every redraw goes through updateStatus. Once
 * the state field holds ERROR, updateStatus no longer changes it, so only code that assigns the
 * field directly can leave the error state. Those places are the reset overloads and the
 * error-details handler. Right-clicking the state label opens a context menu that offers plugin
 * details and, only in ERROR, error details.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Remoting;
using System.Windows.Forms;

namespace DeviceDriver
{
	/// <summary>
	/// The explicit numeric values are 0, 1 and 2, with NOT_CONNECTED as 0, which is also the
	/// default for a new field.
	/// </summary>
	public enum DeviceDriverInfoState
	{
		NOT_CONNECTED=0,
		CONNECTED=1,
		ERROR=2
	};
	
	public class DeviceDriverCtrl : System.Windows.Forms.UserControl
	{
		private DeviceDriverInfoState _disState;
		private int _intErrorCode;
		private string _strErrorMessage;
		private PluginInfo DddActivePluginInfo;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label lblActualStatus;
		private System.Windows.Forms.ContextMenu ctmErrorDetails;

		public DeviceDriverCtrl()
		{
			// Dieser Aufruf ist f?r den Windows Form-Designer erforderlich.
			InitializeComponent();

			// An error code of -1 and an empty message stand for no recorded error until error()
			// is called.
			_intErrorCode = -1;
			_strErrorMessage = "";
		}
	
		/// <summary>
		/// This property is write-only. mniPluginDetailsClick hands the stored value to
		/// DeviceDriverDetails, which reads its fields.
		/// </summary>
		public PluginInfo ActivePluginInfo
		{
			set
			{
				DddActivePluginInfo = value;
			}
		}

		/// <summary>
		/// Reloads the caption and redraws the current state text, so a language change appears
		/// without changing the state itself.
		/// </summary>
		public void updateLanguage()
		{
			AMBUSWinIILanguage.ResourceFormatter rm = AMBUSWinIILanguage.ResourceFormatter.CreateInstance();
			this.lblStatus.Text = rm.getString("state");
			updateStatus(_disState);
		}

		public DeviceDriverInfoState State
		{
			get
			{
				return _disState;
			}
			// While the control is in ERROR, setting this property changes nothing except
			// redrawing the error display.
			set
			{
				updateStatus(value);
			}
		}
	
		/// <summary>
		/// Stores the code and message for the error-details dialog. A second call while already in
		/// ERROR overwrites them and leaves the state as ERROR.
		/// </summary>
		public void error(int intErrorNumber, string strErrorDescription)
		{
			_intErrorCode = intErrorNumber;
			_strErrorMessage = strErrorDescription;
			updateStatus(DeviceDriverInfoState.ERROR);
		}
	
		public void reset()
		{
			// Assigning the field directly bypasses the ERROR latch in updateStatus, so this
			// really does leave the error state.
			_disState = DeviceDriverInfoState.NOT_CONNECTED;
			updateStatus(_disState);
		}
		public void reset(DeviceDriverInfoState state)
		{
			_disState=state;
			updateStatus(_disState);
		}
	
		private void updateStatus(DeviceDriverInfoState disState)
		{
			// This is the ERROR latch: any requested state is ignored once the field holds ERROR.
			if(_disState != DeviceDriverInfoState.ERROR)
			{
				_disState = disState;
			}
			AMBUSWinIILanguage.ResourceFormatter rm = AMBUSWinIILanguage.ResourceFormatter.CreateInstance();
			// The switch reads the field, not the parameter. For example, a request for CONNECTED
			// while in ERROR still draws the red error text.
			switch(_disState)
			{
				case DeviceDriverInfoState.NOT_CONNECTED:
					this.lblActualStatus.Text = rm.getString("notconnected");
					this.lblActualStatus.BackColor = Color.Gray;
					this.lblActualStatus.ForeColor = System.Drawing.SystemColors.ControlText;
					break;
				case DeviceDriverInfoState.CONNECTED:
					this.lblActualStatus.Text = rm.getString("connected");
					this.lblActualStatus.BackColor = Color.Green;
					this.lblActualStatus.ForeColor = System.Drawing.SystemColors.ControlLightLight;
					break;
				case DeviceDriverInfoState.ERROR:			
					this.lblActualStatus.Text = rm.getString("error");
					this.lblActualStatus.BackColor = Color.Red;
					this.lblActualStatus.ForeColor = System.Drawing.SystemColors.ControlLightLight;
					break;
			}
		}
		private void lblActualStatus_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			AMBUSWinIILanguage.ResourceFormatter rm = AMBUSWinIILanguage.ResourceFormatter.CreateInstance();
			if(e.Button.Equals(MouseButtons.Right))
			{
				// The menu is not offered in NOT_CONNECTED.
				if(_disState != DeviceDriverInfoState.NOT_CONNECTED)
				{
					// The same ContextMenu is reused, so without clearing it the items would pile
					// up with each right-click.
					this.ctmErrorDetails.MenuItems.Clear();
					MenuItem mni;
					mni = new MenuItem(rm.getString("plugininfos"),new EventHandler(mniPluginDetailsClick));
					this.ctmErrorDetails.MenuItems.AddRange(new MenuItem[] {mni});
					if(_disState == DeviceDriverInfoState.ERROR)
					{
						mni = new MenuItem(rm.getString("errordetails"),new EventHandler(mniErrorDetailsClick));
						this.ctmErrorDetails.MenuItems.AddRange(new MenuItem[] {mni});
					}
					ctmErrorDetails.Show(this.lblActualStatus, new Point(e.X,e.Y));
				}
			}
		}

		private void mniPluginDetailsClick(object sender,System.EventArgs e)
		{
			DeviceDriverDetails srf = new DeviceDriverDetails(DddActivePluginInfo);
			srf.ShowDialog();
		}

		private void mniErrorDetailsClick(object sender,System.EventArgs e)
		{
			DeviceDriverErrorDetails srf = new DeviceDriverErrorDetails(_intErrorCode, _strErrorMessage);
			srf.ShowDialog();
			// After the dialog closes, the field is set directly to CONNECTED to get past the
			// latch, which clears the red error display.
			_disState = DeviceDriverInfoState.CONNECTED;
			updateStatus(_disState);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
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

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode f?r die Designerunterst?tzung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor ge?ndert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblActualStatus = new System.Windows.Forms.Label();
			this.ctmErrorDetails = new System.Windows.Forms.ContextMenu();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.AutoSize = true;
			this.lblStatus.Location = new System.Drawing.Point(3, 0);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(47, 13);
			this.lblStatus.TabIndex = 1;
			this.lblStatus.Text = "lblStatus";
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblActualStatus
			// 
			this.lblActualStatus.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			this.lblActualStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblActualStatus.Location = new System.Drawing.Point(136, 0);
			this.lblActualStatus.Name = "lblActualStatus";
			this.lblActualStatus.Size = new System.Drawing.Size(75, 18);
			this.lblActualStatus.TabIndex = 0;
			this.lblActualStatus.Text = "lblActualStatus";
			this.lblActualStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblActualStatus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblActualStatus_MouseDown);
			// 
			// PluginInfo
			// 
			this.Controls.Add(this.lblActualStatus);
			this.Controls.Add(this.lblStatus);
			this.Name = "PluginInfo";
			this.Size = new System.Drawing.Size(211, 18);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
