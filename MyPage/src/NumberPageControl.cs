/*
 * Displays one NumberPage as a single row: assistance text, identifier, read-only value and unit.
 * Assigning PageData stores the page and fills the row. The edit button opens a
 * NumberPageEditValue dialog, hands any confirmed text to writeData and refills the row. A left
 * press and release on the identifier or assistance label passes the cursor's screen position to
 * dragAndDropPage.
 */
using System;
using System.Windows.Forms;
using IData;

namespace MyPage
{
    class NumberPageControl : UserControl, IControl
    {
        #region Instance Variables

        private System.ComponentModel.IContainer components;
        private Label lblAssistanceText;
        private Label lblUnit;
        private TextBox tbxValue;
        private Label lblIdentifier;
        private Button btnEdit;

        private NumberPage _mfpData = null;
        private bool _bolDragStarted = false;

        #endregion

        public NumberPageControl()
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
                // A page of another type throws InvalidCastException here; null passes the cast
                // but then fails in updateData.
                _mfpData = (NumberPage)value;
                updateData();
            }
        }

        private void updateData()
        {
            lblAssistanceText.Text = _mfpData.AssistanceText;
            lblIdentifier.Text = _mfpData.Identifier;
            tbxValue.Text = _mfpData.Value.ToString();
            lblUnit.Text = _mfpData.Unit;

            // Hides the edit button when the current level is above the page's, e.g. Loclevel 2
            // with CurrentLoclevel 3; nothing here shows it again.
            if (_mfpData.CurrentLoclevel > _mfpData.Loclevel)
            {
                btnEdit.Visible = false;
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // only open the editor if the current access level permits it
            if(_mfpData.Loclevel >= _mfpData.CurrentLoclevel)
            {
                // The dialog is placed so its right edge meets the button's left edge: a button at
                // screen (800, 300) with a 320-wide dialog puts the dialog at (480, 300).
                NumberPageEditValue nedNumberEditor = new NumberPageEditValue(_mfpData.AssistanceText);
                
                // Determine the button's position on screen
                System.Drawing.Point btnLocation = this.PointToScreen(btnEdit.Location);
				// Calculate the dialog position
                nedNumberEditor.SetDesktopLocation(btnLocation.X-nedNumberEditor.Width, btnLocation.Y);
                // Transfer the data to the editor dialog controls
                nedNumberEditor.tbxValue.Text = _mfpData.Value.ToString();
                nedNumberEditor.lblUnit.Text = _mfpData.Unit;
                // The limits are only displayed; the typed text reaches writeData without any
                // range check in this control or the dialog.
                nedNumberEditor.lblLimits.Text = _mfpData.LowerValue.ToString() + " ... " + _mfpData.UpperValue.ToString();
                if (nedNumberEditor.ShowDialog() == DialogResult.OK)
                {
                    _mfpData.writeData(nedNumberEditor.tbxValue.Text);
                    updateData();
                }
            }
        }

        private void PageMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Cursor = Cursors.Hand;
                // The flag lets PageMouseUp ignore releases that were not preceded by a left press
                // on a label.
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

                // The label keeps mouse capture after the press, so MouseUp arrives here even when
                // the release happens elsewhere. dragAndDropPage gets the cursor's screen position
                // (under Mono a mouse-up outside the label carries no usable e.Location).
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumberPageControl));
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
            this.tbxValue.MaxLength = 9;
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
            // NumberPageControl
            // 
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.lblAssistanceText);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.tbxValue);
            this.Controls.Add(this.lblIdentifier);
            this.Name = "NumberPage";
            this.Size = new System.Drawing.Size(567, 29);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
