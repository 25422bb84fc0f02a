using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace AquaReader
{
    /// <summary>
    /// Display and edit a date of a data block: name, date picker within the limits, unit.
    /// </summary>
    public class DateDataPointControl : UserControl
    {
        #region Controls

        private Label lblName;
        private DateTimePicker dtpValue;
        private Label lblUnit;

        #endregion

        #region Properties

        public string DataPointName
        {
            get { return lblName.Text; }
            set { lblName.Text = value; }
        }

        /// <summary>
        /// Gets the date as "dd.MM.yy" (the form written to the device); sets it from "dd.MM.yyyy"
        /// or "dd.MM.yyyy HH:mm". Text that is no date leaves the picker unchanged.
        /// </summary>
        public string Value
        {
            get { return dtpValue.Value.ToString("dd.MM.yy", CultureInfo.InvariantCulture); }
            set
            {
                DateTime dtmValue;
                if (DateTime.TryParseExact(value ?? "", new[] { "dd.MM.yyyy", "dd.MM.yyyy HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtmValue)
                    && dtmValue >= dtpValue.MinDate && dtmValue <= dtpValue.MaxDate)
                {
                    dtpValue.Value = dtmValue;
                }
            }
        }

        public string Unit
        {
            get { return lblUnit.Text; }
            set { lblUnit.Text = value; }
        }

        /// <summary>
        /// Latest date that may be chosen; DateTime.MinValue sets no limit.
        /// </summary>
        public DateTime UpperLimit
        {
            set { dtpValue.MaxDate = value > DateTimePicker.MinimumDateTime ? value : DateTimePicker.MaximumDateTime; }
        }

        /// <summary>
        /// Earliest date that may be chosen; DateTime.MinValue sets no limit.
        /// </summary>
        public DateTime LowerLimit
        {
            set { dtpValue.MinDate = value > DateTimePicker.MinimumDateTime ? value : DateTimePicker.MinimumDateTime; }
        }

        public bool ReadOnly
        {
            get { return !dtpValue.Enabled; }
            set { dtpValue.Enabled = !value; }
        }

        #endregion

        public DateDataPointControl()
        {
            InitializeComponent();
        }

        public void ResetControl()
        {
            this.DataPointName = "";
            this.Unit = "";
            this.ReadOnly = true;
        }

        #region Designer

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.dtpValue = new DateTimePicker();
            this.lblUnit = new Label();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new Point(7, 5);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(290, 13);
            // 
            // dtpValue
            // 
            this.dtpValue.Format = DateTimePickerFormat.Custom;
            this.dtpValue.CustomFormat = "dd.MM.yyyy";
            this.dtpValue.Location = new Point(305, 2);
            this.dtpValue.Name = "dtpValue";
            this.dtpValue.Size = new Size(150, 20);
            // 
            // lblUnit
            // 
            this.lblUnit.Location = new Point(461, 5);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new Size(65, 13);
            // 
            // DateDataPointControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.dtpValue);
            this.Controls.Add(this.lblName);
            this.Name = "DateDataPointControl";
            this.Size = new Size(529, 25);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
