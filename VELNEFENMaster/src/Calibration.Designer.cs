namespace VELNEFENMaster
{
	partial class Calibration
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnExecute = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblText = new System.Windows.Forms.Label();
			this.nudPeriode = new System.Windows.Forms.NumericUpDown();
			this.tbcFunctionSplitter = new System.Windows.Forms.TabControl();
			this.tbpCEM = new System.Windows.Forms.TabPage();
			this.tbpDryX = new System.Windows.Forms.TabPage();
			this.lblMeasuringPoint2 = new System.Windows.Forms.Label();
			this.lblMeasuringPoint1 = new System.Windows.Forms.Label();
			this.lblActual = new System.Windows.Forms.Label();
			this.lblNominal = new System.Windows.Forms.Label();
			this.tbxActual2 = new System.Windows.Forms.TextBox();
			this.tbxActual1 = new System.Windows.Forms.TextBox();
			this.tbxNominal2 = new System.Windows.Forms.TextBox();
			this.tbxNominal1 = new System.Windows.Forms.TextBox();
			this.erpTextBoxValidator = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.nudPeriode)).BeginInit();
			this.tbcFunctionSplitter.SuspendLayout();
			this.tbpCEM.SuspendLayout();
			this.tbpDryX.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.erpTextBoxValidator)).BeginInit();
			this.SuspendLayout();
			// 
			// btnExecute
			// 
			this.btnExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExecute.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnExecute.Location = new System.Drawing.Point(305, 146);
			this.btnExecute.Name = "btnExecute";
			this.btnExecute.Size = new System.Drawing.Size(90, 23);
			this.btnExecute.TabIndex = 3;
			this.btnExecute.Text = "btnExecute";
			this.btnExecute.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(12, 146);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(90, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// lblText
			// 
			this.lblText.AutoSize = true;
			this.lblText.Location = new System.Drawing.Point(6, 8);
			this.lblText.Name = "lblText";
			this.lblText.Size = new System.Drawing.Size(38, 13);
			this.lblText.TabIndex = 5;
			this.lblText.Text = "lblText";
			// 
			// nudPeriode
			// 
			this.nudPeriode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.nudPeriode.Location = new System.Drawing.Point(255, 6);
			this.nudPeriode.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
			this.nudPeriode.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudPeriode.Name = "nudPeriode";
			this.nudPeriode.Size = new System.Drawing.Size(90, 20);
			this.nudPeriode.TabIndex = 7;
			this.nudPeriode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.nudPeriode.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			// 
			// tbcFunctionSplitter
			// 
			this.tbcFunctionSplitter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbcFunctionSplitter.Controls.Add(this.tbpCEM);
			this.tbcFunctionSplitter.Controls.Add(this.tbpDryX);
			this.tbcFunctionSplitter.Location = new System.Drawing.Point(12, 12);
			this.tbcFunctionSplitter.Name = "tbcFunctionSplitter";
			this.tbcFunctionSplitter.SelectedIndex = 0;
			this.tbcFunctionSplitter.Size = new System.Drawing.Size(383, 128);
			this.tbcFunctionSplitter.TabIndex = 8;
			// 
			// tbpCEM
			// 
			this.tbpCEM.Controls.Add(this.lblText);
			this.tbpCEM.Controls.Add(this.nudPeriode);
			this.tbpCEM.Location = new System.Drawing.Point(4, 22);
			this.tbpCEM.Name = "tbpCEM";
			this.tbpCEM.Padding = new System.Windows.Forms.Padding(3);
			this.tbpCEM.Size = new System.Drawing.Size(375, 102);
			this.tbpCEM.TabIndex = 0;
			this.tbpCEM.Text = "VELNEFEN energy master";
			this.tbpCEM.UseVisualStyleBackColor = true;
			// 
			// tbpDryX
			// 
			this.tbpDryX.Controls.Add(this.lblMeasuringPoint2);
			this.tbpDryX.Controls.Add(this.lblMeasuringPoint1);
			this.tbpDryX.Controls.Add(this.lblActual);
			this.tbpDryX.Controls.Add(this.lblNominal);
			this.tbpDryX.Controls.Add(this.tbxActual2);
			this.tbpDryX.Controls.Add(this.tbxActual1);
			this.tbpDryX.Controls.Add(this.tbxNominal2);
			this.tbpDryX.Controls.Add(this.tbxNominal1);
			this.tbpDryX.Location = new System.Drawing.Point(4, 22);
			this.tbpDryX.Name = "tbpDryX";
			this.tbpDryX.Padding = new System.Windows.Forms.Padding(3);
			this.tbpDryX.Size = new System.Drawing.Size(375, 102);
			this.tbpDryX.TabIndex = 1;
			this.tbpDryX.Text = "AMFLO SONIC DryX";
			this.tbpDryX.UseVisualStyleBackColor = true;
			// 
			// lblMeasuringPoint2
			// 
			this.lblMeasuringPoint2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblMeasuringPoint2.Location = new System.Drawing.Point(6, 59);
			this.lblMeasuringPoint2.Name = "lblMeasuringPoint2";
			this.lblMeasuringPoint2.Size = new System.Drawing.Size(111, 20);
			this.lblMeasuringPoint2.TabIndex = 7;
			this.lblMeasuringPoint2.Text = "lblMeasuringPoint2";
			this.lblMeasuringPoint2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblMeasuringPoint1
			// 
			this.lblMeasuringPoint1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblMeasuringPoint1.Location = new System.Drawing.Point(6, 33);
			this.lblMeasuringPoint1.Name = "lblMeasuringPoint1";
			this.lblMeasuringPoint1.Size = new System.Drawing.Size(111, 20);
			this.lblMeasuringPoint1.TabIndex = 6;
			this.lblMeasuringPoint1.Text = "lblMeasuringPoint1";
			this.lblMeasuringPoint1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblActual
			// 
			this.lblActual.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblActual.Location = new System.Drawing.Point(246, 10);
			this.lblActual.Name = "lblActual";
			this.lblActual.Size = new System.Drawing.Size(100, 20);
			this.lblActual.TabIndex = 5;
			this.lblActual.Text = "lblActual";
			this.lblActual.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblNominal
			// 
			this.lblNominal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblNominal.Location = new System.Drawing.Point(123, 10);
			this.lblNominal.Name = "lblNominal";
			this.lblNominal.Size = new System.Drawing.Size(100, 20);
			this.lblNominal.TabIndex = 4;
			this.lblNominal.Text = "lblNominal";
			this.lblNominal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tbxActual2
			// 
			this.tbxActual2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbxActual2.Location = new System.Drawing.Point(246, 59);
			this.tbxActual2.Name = "tbxActual2";
			this.tbxActual2.Size = new System.Drawing.Size(100, 20);
			this.tbxActual2.TabIndex = 3;
			this.tbxActual2.Validating += new System.ComponentModel.CancelEventHandler(this.TextBox_Validating);
			// 
			// tbxActual1
			// 
			this.tbxActual1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbxActual1.Location = new System.Drawing.Point(246, 33);
			this.tbxActual1.Name = "tbxActual1";
			this.tbxActual1.Size = new System.Drawing.Size(100, 20);
			this.tbxActual1.TabIndex = 1;
			this.tbxActual1.Validating += new System.ComponentModel.CancelEventHandler(this.TextBox_Validating);
			// 
			// tbxNominal2
			// 
			this.tbxNominal2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbxNominal2.Location = new System.Drawing.Point(123, 59);
			this.tbxNominal2.Name = "tbxNominal2";
			this.tbxNominal2.Size = new System.Drawing.Size(100, 20);
			this.tbxNominal2.TabIndex = 2;
			this.tbxNominal2.Validating += new System.ComponentModel.CancelEventHandler(this.TextBox_Validating);
			// 
			// tbxNominal1
			// 
			this.tbxNominal1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.tbxNominal1.Location = new System.Drawing.Point(123, 33);
			this.tbxNominal1.Name = "tbxNominal1";
			this.tbxNominal1.Size = new System.Drawing.Size(100, 20);
			this.tbxNominal1.TabIndex = 0;
			this.tbxNominal1.Validating += new System.ComponentModel.CancelEventHandler(this.TextBox_Validating);
			// 
			// erpTextBoxValidator
			// 
			this.erpTextBoxValidator.ContainerControl = this;
			// 
			// Calibration
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(407, 181);
			this.Controls.Add(this.tbcFunctionSplitter);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnExecute);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Calibration";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Calibration";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Calibration_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.nudPeriode)).EndInit();
			this.tbcFunctionSplitter.ResumeLayout(false);
			this.tbpCEM.ResumeLayout(false);
			this.tbpCEM.PerformLayout();
			this.tbpDryX.ResumeLayout(false);
			this.tbpDryX.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.erpTextBoxValidator)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Button btnExecute;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblText;
		private System.Windows.Forms.NumericUpDown nudPeriode;
		private System.Windows.Forms.TabControl tbcFunctionSplitter;
		private System.Windows.Forms.TabPage tbpCEM;
		private System.Windows.Forms.TabPage tbpDryX;
		private System.Windows.Forms.Label lblMeasuringPoint2;
		private System.Windows.Forms.Label lblMeasuringPoint1;
		private System.Windows.Forms.Label lblActual;
		private System.Windows.Forms.Label lblNominal;
		private System.Windows.Forms.TextBox tbxActual2;
		private System.Windows.Forms.TextBox tbxActual1;
		private System.Windows.Forms.TextBox tbxNominal2;
		private System.Windows.Forms.TextBox tbxNominal1;
		private System.Windows.Forms.ErrorProvider erpTextBoxValidator;
	}
}
