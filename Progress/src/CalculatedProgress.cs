/*
 * Borderless, always-on-top wait form showing up to two progress bars, each with a percentage
 * label, plus a message line below them. Callers set each bar's range and step through the mostly
 * write-only properties, then advance with the NextStep methods or by assigning actual values.
 * Each advance rewrites the matching label from the bar's Value and Maximum. The main bar and its
 * label can be hidden at construction, and both bars start at 0 to 100 with step 1.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace Progress
{
	/// <summary>
	/// Progressbar.
	/// </summary>
	public class CalculatedProgress : System.Windows.Forms.Form
	{
		/// <summary>
		/// The setter repaints the label at once, so new text shows even while the UI thread is
		/// busy and not handling paint messages.
		/// </summary>
		public string Message
		{
			get { return uiMessage.Text; }
			set
			{
				uiMessage.Text = value;
				uiMessage.Refresh();
			}
		}

		#region Ereignisbehandlung
		/// <summary>
		/// Passing false hides the main bar and its label, leaving only the sub bar and message
		/// visible.
		/// </summary>
		public CalculatedProgress(bool bolDisplayMainProcess)
		{
			//
			// Erforderlich für die Unterstützung des Windows Forms-Designers
			//
			InitializeComponent();
			_pgbMainProgress.Visible = bolDisplayMainProcess;
			_lblMainProgress.Visible = bolDisplayMainProcess;

			// Resetting here replaces the designer's placeholder label texts with "0 %".
			resetMainProgress();
			resetSubProgress();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );

		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this._pgbMainProgress = new System.Windows.Forms.ProgressBar();
            this._lblSubProgress = new System.Windows.Forms.Label();
            this._pgbSubProgress = new System.Windows.Forms.ProgressBar();
            this._lblMainProgress = new System.Windows.Forms.Label();
            this.uiMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _pgbMainProgress
            // 
            this._pgbMainProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._pgbMainProgress.Location = new System.Drawing.Point(64, 9);
            this._pgbMainProgress.Name = "_pgbMainProgress";
            this._pgbMainProgress.Size = new System.Drawing.Size(524, 23);
            this._pgbMainProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this._pgbMainProgress.TabIndex = 0;
            // 
            // _lblSubProgress
            // 
            this._lblSubProgress.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblSubProgress.Location = new System.Drawing.Point(12, 38);
            this._lblSubProgress.Name = "_lblSubProgress";
            this._lblSubProgress.Size = new System.Drawing.Size(46, 23);
            this._lblSubProgress.TabIndex = 1;
            this._lblSubProgress.Text = "_lblSubProgress";
            this._lblSubProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _pgbSubProgress
            // 
            this._pgbSubProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._pgbSubProgress.Location = new System.Drawing.Point(64, 38);
            this._pgbSubProgress.Name = "_pgbSubProgress";
            this._pgbSubProgress.Size = new System.Drawing.Size(524, 23);
            this._pgbSubProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this._pgbSubProgress.TabIndex = 2;
            // 
            // _lblMainProgress
            // 
            this._lblMainProgress.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblMainProgress.Location = new System.Drawing.Point(12, 9);
            this._lblMainProgress.Name = "_lblMainProgress";
            this._lblMainProgress.Size = new System.Drawing.Size(46, 23);
            this._lblMainProgress.TabIndex = 3;
            this._lblMainProgress.Text = "_lblMainProgress";
            this._lblMainProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiMessage
            // 
            this.uiMessage.Location = new System.Drawing.Point(12, 68);
            this.uiMessage.Name = "uiMessage";
            this.uiMessage.Size = new System.Drawing.Size(576, 23);
            this.uiMessage.TabIndex = 4;
            this.uiMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CalculatedProgress
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(600, 100);
            this.Controls.Add(this.uiMessage);
            this.Controls.Add(this._lblSubProgress);
            this.Controls.Add(this._pgbMainProgress);
            this.Controls.Add(this._lblMainProgress);
            this.Controls.Add(this._pgbSubProgress);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CalculatedProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "CalculatedProgress";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.SystemColors.Control;
            this.ResumeLayout(false);

		}
		#endregion
	

		private System.Windows.Forms.Label _lblSubProgress;
		private System.Windows.Forms.Label _lblMainProgress;
		private System.Windows.Forms.ProgressBar _pgbMainProgress;
		private System.Windows.Forms.ProgressBar _pgbSubProgress;
		private System.Windows.Forms.Label uiMessage;

        private System.ComponentModel.Container components;

		#endregion


		#region Access: main progress
		//********************************************************************************/
		public int MainProgressStartValue
		{
			set { _pgbMainProgress.Minimum = value; }
		}
		//********************************************************************************/
		public int MainProgressEndValue
		{
			set { _pgbMainProgress.Maximum = value; }
		}
		//********************************************************************************/
		public int MainProgressActualValue
		{
			get { return _pgbMainProgress.Value; }
			set
			{
				// ProgressBar rejects a value outside Minimum..Maximum with an exception, so the
				// range must be set before the value.
				_pgbMainProgress.Value = value;
				_lblMainProgress.Text = this.Progress (_pgbMainProgress);
			}
		}
		//********************************************************************************/
		public int MainProgressStepValue
		{
			set { _pgbMainProgress.Step = value; }
		}
		#endregion

		#region Access: sub progress
		//********************************************************************************/
		public int SubProgressStartValue
		{
			set
			{ 
				_pgbSubProgress.Minimum = value; 
			}
		}
		//********************************************************************************/
		public int SubProgressEndValue
		{
			get { return _pgbSubProgress.Maximum; }
			set
			{ 
				_pgbSubProgress.Maximum = value; 
				
			}
		}
		//********************************************************************************/
		public int SubProgressActualValue
		{
			get { return _pgbSubProgress.Value; }
			set
			{ 
				_pgbSubProgress.Value = value; 
				_lblSubProgress.Text = this.Progress (_pgbSubProgress);
			}
		}
		//********************************************************************************/
		public int SubProgressStepValue
		{
			set { _pgbSubProgress.Step = value; }
		}
		#endregion


		#region Methods
		//********************************************************************************/
		public void MainProgressNextStep ()
		{
			_pgbMainProgress.PerformStep ();
			// Defaults to 100 when Maximum is 0, avoiding a division by zero.
			int percent = 100;
			if (_pgbMainProgress.Maximum != 0)
			{
				// Integer division truncates, e.g. Value 7 and Maximum 30 give 700 / 30 = 23 %.
				// Minimum is not subtracted, so a nonzero start value skews the figure.
				percent = 100 * _pgbMainProgress.Value / _pgbMainProgress.Maximum;
			}
			_lblMainProgress.Text = Convert.ToString (percent) + " %";
			// Forces an immediate repaint so the label keeps pace with the bar during a blocking
			// loop.
			_lblMainProgress.Refresh();
		}
		//********************************************************************************/
		public void SubProgressNextStep ()
		{
			_pgbSubProgress.PerformStep ();
			_lblSubProgress.Text = this.Progress (_pgbSubProgress);
			_lblSubProgress.Refresh();
		}
		//********************************************************************************/
		public string Progress (System.Windows.Forms.ProgressBar bar)
		{
			// Returned unchanged if the calculation throws, so the label then reads just "%".
			string percent = "%";
			try
			{
				int value = 100;
				if (bar.Maximum != 0)
				{
					// Same formula as MainProgressNextStep, e.g. Value 30 and Maximum 120 give 25
					// %.
					value = 100 * bar.Value / bar.Maximum;
				}
				percent = Convert.ToString (value) + " %";
			}
			catch (Exception)
			{
			}
			return percent;
		}
		//********************************************************************************/
		public void resetMainProgress ()
		{
			this._lblMainProgress.Text = "0 %";
			this._pgbMainProgress.Minimum = 0;
			this._pgbMainProgress.Maximum = 100;
			this._pgbMainProgress.Step = 1;
			// Value is set after the range, so 0 lies inside the new 0..100 bounds.
			this._pgbMainProgress.Value = 0;
		}
		//********************************************************************************/
		public void resetSubProgress ()
		{
			this._lblSubProgress.Text = "0 %";
			this._pgbSubProgress.Minimum = 0;
			this._pgbSubProgress.Maximum = 100;
			this._pgbSubProgress.Step = 1;
			this._pgbSubProgress.Value = 0;
		}
		#endregion
	}
}
