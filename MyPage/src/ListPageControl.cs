/*
 * Shows a ListPage as one row: assistance text, identifier, the header from getHeader in a
 * read-only box, an empty unit label and an edit button. Setting PageData casts the page and
 * refreshes the row through updateData, which runs again after each accepted edit. The edit button
 * opens ListPageEditValue with the page's elements in one widened drop-down, preselected at
 * CurrentElement. On OK it writes the chosen index back through writeData. A left press and
 * release on either label passes the pointer's screen position to dragAndDropPage.
 */
using System;
using System.Windows.Forms;
using IData;

namespace MyPage
{
    /// <summary>
    /// One row for a list setting: the selected element is shown and chosen in the editor. PageData must be set before
    /// any click or drag.
    /// </summary>
    class ListPageControl : UserControl, IControl
    {
        #region Instance Variables

        private System.ComponentModel.IContainer components;
        private Label lblAssistanceText;
        private Label lblUnit;
        private TextBox tbxValue;
        private Label lblIdentifier;
        private Button btnEdit;

        private ListPage _mfpData = null;
        private bool _bolDragStarted = false;

        #endregion

        public ListPageControl()
        {
            InitializeComponent();
        }

        public IPage PageData
        {
            get
            {
                return _mfpData;
            }
            set
            {
                _mfpData = (ListPage)value;
                updateData();
            }
        }

        private void updateData()
        {
            lblAssistanceText.Text = _mfpData.AssistanceText;
            lblIdentifier.Text = _mfpData.Identifier;
            tbxValue.Text = _mfpData.getHeader("");
            // List pages have no unit, so the placeholder text from the designer is cleared.
            lblUnit.Text = "";
            // Editing is allowed only while CurrentLoclevel is at most Loclevel.
            if (_mfpData.CurrentLoclevel > _mfpData.Loclevel)
            {
                btnEdit.Visible = false;
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (_mfpData.Loclevel >= _mfpData.CurrentLoclevel)
            {
                ListPageEditValue ledListEditor = new ListPageEditValue(_mfpData.AssistanceText);

                System.Drawing.Point btnLocation = this.PointToScreen(btnEdit.Location);
                ledListEditor.SetDesktopLocation(btnLocation.X - ledListEditor.Width, btnLocation.Y);
                ledListEditor.cmbValue1.Items.AddRange(_mfpData.Elements);
                // CurrentElement must be a valid index into Elements; a value outside -1 to
                // count-1 makes the ComboBox throw ArgumentOutOfRangeException.
                ledListEditor.cmbValue1.SelectedIndex = _mfpData.CurrentElement;
                // Stretches the first box over the hidden second one: from 12 to 157 + 135 = 292
                // gives a width of 280.
                ledListEditor.cmbValue1.Width = ledListEditor.cmbValue2.Right - ledListEditor.cmbValue1.Left;
                ledListEditor.cmbValue2.Visible = false;
                if (ledListEditor.ShowDialog() == DialogResult.OK)
                {
                    // SelectedIndex is also the index into Elements, because the items were added
                    // in the same order.
                    _mfpData.writeData(ledListEditor.cmbValue1.SelectedIndex);
                    updateData();
                }
            }
        }

        private void PageMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Cursor = Cursors.Hand;
                _bolDragStarted = true;
            }
        }

        private void PageMouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left)
            && (_bolDragStarted == true))
            {
                this.Cursor = Cursors.Default;
                _bolDragStarted = false;

                int intX = Control.MousePosition.X;
                int intY = Control.MousePosition.Y;
                _mfpData.dragAndDropPage(intX, intY);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListPageControl));
            this.lblUnit = new Label();
            this.tbxValue = new TextBox();
            this.lblIdentifier = new Label();
            this.lblAssistanceText = new Label();
            this.btnEdit = new Button();
            this.SuspendLayout();
            // 
            // lblUnit
            // 
            this.lblUnit.BorderStyle = BorderStyle.FixedSingle;
            this.lblUnit.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUnit.Location = new System.Drawing.Point(460, 3);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(73, 23);
            this.lblUnit.TabIndex = 5;
            this.lblUnit.Text = "Einheit";
            this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbxValue
            // 
            this.tbxValue.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxValue.Location = new System.Drawing.Point(288, 4);
            this.tbxValue.Name = "tbxValue";
            this.tbxValue.ReadOnly = true;
            this.tbxValue.Size = new System.Drawing.Size(166, 21);
            this.tbxValue.TabIndex = 3;
            this.tbxValue.Text = "Wert";
            this.tbxValue.TextAlign = HorizontalAlignment.Right;
            // 
            // lblIdentifier
            // 
            this.lblIdentifier.BorderStyle = BorderStyle.FixedSingle;
            this.lblIdentifier.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblIdentifier.Location = new System.Drawing.Point(3, 3);
            this.lblIdentifier.Name = "lblIdentifier";
            this.lblIdentifier.Size = new System.Drawing.Size(73, 23);
            this.lblIdentifier.TabIndex = 4;
            this.lblIdentifier.Text = "Bezeichner";
            this.lblIdentifier.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblIdentifier.MouseDown += new MouseEventHandler(this.PageMouseDown);
            this.lblIdentifier.MouseUp += new MouseEventHandler(this.PageMouseUp);
            // 
            // lblAssistanceText
            // 
            this.lblAssistanceText.BorderStyle = BorderStyle.FixedSingle;
            this.lblAssistanceText.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAssistanceText.Location = new System.Drawing.Point(82, 3);
            this.lblAssistanceText.Name = "lblAssistanceText";
            this.lblAssistanceText.Size = new System.Drawing.Size(200, 23);
            this.lblAssistanceText.TabIndex = 12;
            this.lblAssistanceText.Text = "Hilfestext";
            this.lblAssistanceText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblAssistanceText.MouseDown += new MouseEventHandler(this.PageMouseDown);
            this.lblAssistanceText.MouseUp += new MouseEventHandler(this.PageMouseUp);
            // 
            // btnEdit
            // 
            this.btnEdit.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnEdit.BackgroundImage")));
            this.btnEdit.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnEdit.Location = new System.Drawing.Point(540, 3);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(24, 23);
            this.btnEdit.TabIndex = 13;
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            // 
            // ListPageControl
            // 
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.lblAssistanceText);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.tbxValue);
            this.Controls.Add(this.lblIdentifier);
            this.Name = "ListPage";
            this.Size = new System.Drawing.Size(567, 29);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
