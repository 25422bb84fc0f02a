using System;
using System.Drawing;
using System.Windows.Forms;

namespace AquaReader
{
    /// <summary>
    /// Display and handle general errors in a data block.
    /// </summary>
    public class ErrorDataPointControl : UserControl
    {
        #region Controls

        private System.ComponentModel.IContainer components;
        private Label lblName;
        private RichTextBox rtbErrorMessage;
        private TextBox tbxErrorBitField;
        private TextBox tbxErrorType;
        private TextBox tbxErrorValue;

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the name of the error's source.
        /// </summary>
        /// <value>A string with the error's name.</value>
        public string DataPointName
        {
            get { return lblName.Text; }
            set { lblName.Text = value; }
        }

        /// <summary>
        /// Sets the error code.
        /// </summary>
        /// <value>An ErrorCode providing the content of the controls.</value>
        public ErrorCode ErrorCode
        {
            // This setter is write-only. Edits made in the three boxes are never read back into an
            // ErrorCode.
            set
            {
                // The bit field is shown as binary padded to 8 digits, so 5 becomes "00000101".
                // PadLeft only pads and never cuts, so wider values show in full.
                this.tbxErrorBitField.Text = Convert.ToString(value.ErrorBitField, 2).PadLeft(8, '0');
                this.tbxErrorType.Text = value.ErrorType.ToString();
                // Only error type 9 shows its value as a 16-digit binary string, so 5 becomes
                // "0000000000000101". Every other type shows the value in decimal.
                if (value.ErrorType == 9)
                    this.tbxErrorValue.Text = Convert.ToString(value.ErrorValue, 2).PadLeft(16, '0');
                else
                    this.tbxErrorValue.Text = value.ErrorValue.ToString();
            }
        }


        
        /// <summary>
        /// Gets and sets the error's message.
        /// </summary>
        /// <value>A string with a depscription.</value>
        public string ErrorMessage
        {
            // Both the getter and the setter work on RTF markup, not plain text.
            get { return rtbErrorMessage.Rtf; }
            set { rtbErrorMessage.Rtf = value; }
        }
        
        /// <summary>
        /// Gets and sets the read-only state.
        /// </summary>
        /// <value>true if the control is read-lonly; false if the control is enabled.</value>
        public bool ReadOnly
        {
            // Only the rich text box's state is reported. The setter keeps all four boxes in step
            // only while changes go through this property.
            get { return this.rtbErrorMessage.ReadOnly; }
            set 
            {
                this.tbxErrorBitField.ReadOnly = value;
                this.tbxErrorType.ReadOnly = value;
                this.tbxErrorValue.ReadOnly = value;
                this.rtbErrorMessage.ReadOnly = value;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the ErrorDataPointControl class.
        /// </summary>
        public ErrorDataPointControl()
        {
            InitializeComponent();
        }

        #region Methods

        /// <summary>
        /// Resets all displayed value.
        /// </summary>
        public void ResetControl()
        {
            //general
            this.DataPointName = "";

            //erros
            ErrorCode newErrorCode = new ErrorCode();
            newErrorCode.ReceivedErrorCode = 0;
            // The reset goes through the ErrorCode setter, so the boxes are refilled in the same
            // padded formats used for live data.
            this.ErrorCode = newErrorCode;

            //message RichtTextBox
            this.ErrorMessage = "";
            // A reset always leaves the control read-only, whatever state it had before.
            this.ReadOnly = true;
        }
        #endregion

        #region Designer

        /// <summary>
        /// Releases the used resources.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here unless something
            // else fills it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and arranges the controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.rtbErrorMessage = new RichTextBox();
            this.tbxErrorBitField = new TextBox();
            this.tbxErrorType = new TextBox();
            this.tbxErrorValue = new TextBox();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(7, 5);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(45, 13);
            this.lblName.TabIndex = 27;
            this.lblName.Text = "lblName";
            // 
            // rtbErrorMessage
            // 
            this.rtbErrorMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.rtbErrorMessage.Location = new Point(3, 29);
            this.rtbErrorMessage.Name = "rtbErrorMessage";
            this.rtbErrorMessage.Size = new Size(523, 197);
            this.rtbErrorMessage.TabIndex = 28;
            this.rtbErrorMessage.Text = "";
            // 
            // tbxErrorBitField
            // 
            this.tbxErrorBitField.Location = new Point(305, 3);
            this.tbxErrorBitField.MaxLength = 10;
            this.tbxErrorBitField.Name = "tbxErrorBitField";
            this.tbxErrorBitField.Size = new Size(62, 20);
            this.tbxErrorBitField.TabIndex = 29;
            this.tbxErrorBitField.TextAlign = HorizontalAlignment.Right;
            // 
            // tbxErrorType
            // 
            this.tbxErrorType.Location = new Point(373, 3);
            this.tbxErrorType.MaxLength = 4;
            this.tbxErrorType.Name = "tbxErrorType";
            this.tbxErrorType.Size = new Size(34, 20);
            this.tbxErrorType.TabIndex = 30;
            this.tbxErrorType.TextAlign = HorizontalAlignment.Right;
            // 
            // tbxErrorValue
            // 
            this.tbxErrorValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbxErrorValue.Location = new Point(413, 3);
            this.tbxErrorValue.MaxLength = 7;
            this.tbxErrorValue.Name = "tbxErrorValue";
            this.tbxErrorValue.Size = new Size(113, 20);
            this.tbxErrorValue.TabIndex = 31;
            this.tbxErrorValue.TextAlign = HorizontalAlignment.Right;
            // 
            // ErrorDataPointControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tbxErrorValue);
            this.Controls.Add(this.tbxErrorType);
            this.Controls.Add(this.tbxErrorBitField);
            this.Controls.Add(this.rtbErrorMessage);
            this.Controls.Add(this.lblName);
            this.Name = "ErrorDataPointControl";
            this.Size = new Size(529, 229);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
