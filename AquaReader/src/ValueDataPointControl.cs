/*
 * Row control showing a caption, one value editor and a unit. A text box and a drop-down list
 * share the same spot, and Items decides which one is visible. Value writes to both editors and
 * reads from the visible one, and ReadOnly locks both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AquaReader
{
    /// <summary>
    /// Display and edit one value of a data block: name, value (text box, or a list when Items
    /// are given) and unit.
    /// </summary>
    public class ValueDataPointControl : UserControl
    {
        #region Controls

        private Label lblName;
        private TextBox tbxValue;
        private ComboBox cbxValue;
        private Label lblUnit;

        #endregion

        #region Properties

        public string DataPointName
        {
            get { return lblName.Text; }
            set { lblName.Text = value; }
        }

        public string Value
        {
            get { return cbxValue.Visible ? cbxValue.Text : tbxValue.Text; }
            set
            {
                tbxValue.Text = value;
                cbxValue.Text = value;
            }
        }

        public string Unit
        {
            get { return lblUnit.Text; }
            set { lblUnit.Text = value; }
        }

        /// <summary>
        /// Allowed values; with any given, a list replaces the text box.
        /// </summary>
        public List<string> Items
        {
            set
            {
                cbxValue.Items.Clear();
                cbxValue.Items.AddRange(value.ToArray());
                // An empty list keeps the text box: Items with three entries shows the list, and
                // Items with none shows the text box again.
                cbxValue.Visible = value.Count > 0;
                tbxValue.Visible = value.Count == 0;
            }
        }

        public bool ReadOnly
        {
            get { return tbxValue.ReadOnly; }
            set
            {
                tbxValue.ReadOnly = value;
                // A drop-down list has no read-only mode, so it is disabled instead; the getter
                // reports only the text box.
                cbxValue.Enabled = !value;
            }
        }

        #endregion

        public ValueDataPointControl()
        {
            InitializeComponent();
        }

        public void ResetControl()
        {
            this.DataPointName = "";
            // Clears both editors and locks them but keeps Items, so a list row stays a list.
            this.Value = "";
            this.Unit = "";
            this.ReadOnly = true;
        }

        #region Designer

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.tbxValue = new TextBox();
            this.cbxValue = new ComboBox();
            this.lblUnit = new Label();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new Point(7, 5);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(290, 13);
            // 
            // tbxValue
            // 
            this.tbxValue.Location = new Point(305, 2);
            this.tbxValue.Name = "tbxValue";
            this.tbxValue.Size = new Size(150, 20);
            this.tbxValue.TextAlign = HorizontalAlignment.Right;
            // 
            // cbxValue
            // 
            this.cbxValue.Location = new Point(305, 2);
            this.cbxValue.Name = "cbxValue";
            this.cbxValue.Size = new Size(150, 21);
            this.cbxValue.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxValue.Visible = false;
            // 
            // lblUnit
            // 
            this.lblUnit.Location = new Point(461, 5);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new Size(65, 13);
            // 
            // ValueDataPointControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.cbxValue);
            this.Controls.Add(this.tbxValue);
            this.Controls.Add(this.lblName);
            this.Name = "ValueDataPointControl";
            this.Size = new Size(529, 25);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
